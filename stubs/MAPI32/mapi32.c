/* Stand-in for the mail client behind Simple MAPI (MAPI32.DLL): MAPISendMail writes down the
 * message that it was handed, on standard output and in MAPISendMail.txt in the temporary
 * folder ($TMPDIR, else /tmp), and answers SUCCESS_SUCCESS. Built as libMAPI32.DLL.so. */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

typedef struct { uint32_t reserved, recipClass; char *name, *address; uint32_t eidSize; void *entryId; } MapiRecipDesc;
typedef struct { uint32_t reserved, flags, position; char *pathName, *fileName; void *fileType; } MapiFileDesc;
typedef struct {
    uint32_t reserved; char *subject, *noteText, *messageType, *dateReceived, *conversationId;
    uint32_t flags; MapiRecipDesc *originator; uint32_t recipCount; MapiRecipDesc *recips;
    uint32_t fileCount; MapiFileDesc *files;
} MapiMessage;

static void writeMessage(FILE *out, const MapiMessage *m, uint32_t flags)
{
    uint32_t i;
    fprintf(out, "MAPISendMail flags=%u\nSubject: %s\n", flags, m->subject ? m->subject : "");
    for (i = 0; i < m->recipCount; i++)
        fprintf(out, "To: %s <%s>\n", m->recips[i].name ? m->recips[i].name : "", m->recips[i].address ? m->recips[i].address : "");
    for (i = 0; i < m->fileCount; i++)
        fprintf(out, "Attachment: %s\n", m->files[i].pathName ? m->files[i].pathName : "");
    fprintf(out, "\n%s\n", m->noteText ? m->noteText : "");
}

uint32_t MAPISendMail(void *session, uintptr_t uiParam, MapiMessage *message, uint32_t flags, uint32_t reserved)
{
    char path[4096];
    const char *tmp = getenv("TMPDIR");
    FILE *out;
    snprintf(path, sizeof path, "%s/MAPISendMail.txt", tmp && *tmp ? tmp : "/tmp");
    writeMessage(stdout, message, flags);
    fflush(stdout);
    out = fopen(path, "w");
    if (out == NULL)
        return 2; /* MAPI_E_FAILURE */
    writeMessage(out, message, flags);
    fclose(out);
    return 0;
}
