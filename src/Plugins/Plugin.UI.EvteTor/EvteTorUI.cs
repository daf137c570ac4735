using PluginInterface;
using WeifenLuo.WinFormsUI.Docking;

namespace Plugin.UI.EvteTor
{
    /// <summary>
    /// Pluginen som värdprogrammet anropar: den skapar fönstret för systeminformation och dockar det.
    /// </summary>
    public class EvteTorUI
    {
        private IPluginHost host;

        /// <summary>
        /// Hämtar eller ställer in värdprogrammet.
        /// </summary>
        public IPluginHost Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// Skapar fönstret och dockar det i panelen.
        /// </summary>
        public InformationForm Start(DockPanel dockPanel)
        {
            InformationForm form = new InformationForm(this);
            form.Show(dockPanel);
            return form;
        }
    }
}
