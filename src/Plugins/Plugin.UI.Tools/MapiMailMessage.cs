using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;

namespace Plugin.UI.Tools
{
    /// <summary>
    /// Ett e-postmeddelande som lämnas till datorns e-postklient genom Simple MAPI,
    /// så att användaren ser meddelandet och skickar det själv.
    /// </summary>
    public class MapiMailMessage
    {
        private ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;
        private const int MAPI_TO = 1;

        private string subject;
        private string body;
        private List<string> recipients = new List<string>();
        private List<string> files = new List<string>();

        public MapiMailMessage(string subject, string body)
        {
            this.subject = subject;
            this.body = body;
        }

        /// <summary>
        /// Mottagarnas e-postadresser.
        /// </summary>
        public List<string> Recipients
        {
            get { return recipients; }
        }

        /// <summary>
        /// Sökvägarna till de filer som bifogas.
        /// </summary>
        public List<string> Files
        {
            get { return files; }
        }

        /// <summary>
        /// Öppnar meddelandet i e-postklienten.
        /// </summary>
        public void ShowDialog()
        {
            MapiMessage message = new MapiMessage();
            message.Subject = subject;
            message.NoteText = body;
            message.RecipCount = recipients.Count;
            message.Recips = allocate(recipients.ConvertAll(address =>
                new MapiRecipDesc { RecipClass = MAPI_TO, Name = address, Address = "SMTP:" + address }));
            message.FileCount = files.Count;
            message.Files = allocate(files.ConvertAll(file =>
                new MapiFileDesc { Position = -1, PathName = file, FileName = Path.GetFileName(file) }));
            try
            {
                int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                if (error != 0)
                {
                    Logger.Error("E-postklienten svarade med MAPI-felkod " + error + ".");
                }
            }
            finally
            {
                free(message.Recips, recipients.Count, typeof(MapiRecipDesc));
                free(message.Files, files.Count, typeof(MapiFileDesc));
            }
        }

        /// <summary>
        /// Lägger strukturerna efter varandra i ett minnesblock.
        /// </summary>
        private static IntPtr allocate<T>(List<T> structures)
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * structures.Count + 1);
            for (int i = 0; i < structures.Count; i++)
            {
                Marshal.StructureToPtr(structures[i], block + i * size, false);
            }
            return block;
        }

        private static void free(IntPtr block, int count, Type type)
        {
            for (int i = 0; i < count; i++)
            {
                Marshal.DestroyStructure(block + i * Marshal.SizeOf(type), type);
            }
            Marshal.FreeHGlobal(block);
        }

        #region Simple MAPI

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recips;
            public int FileCount;
            public IntPtr Files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int Reserved;
            public int RecipClass;
            public string Name;
            public string Address;
            public int EIDSize;
            public IntPtr EntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string PathName;
            public string FileName;
            public IntPtr FileType;
        }

        #endregion
    }
}
