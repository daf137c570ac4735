using System;
using System.Diagnostics;
using System.Reflection;
using Plugin.EvteTor;

namespace Plugin.UI.EvteTor
{
    public class ExternalTool : IComparable<ExternalTool>
    {
        private Plugin.EvteTor.EvteTor _EvteTor;
        private string _Name;
        private string _Path;
        private string _Parameters;
        private string _Description;
        
        /// <summary>
        /// Get/Set the corresponding EvteTor instance
        /// </summary>
        public Plugin.EvteTor.EvteTor EvteTor
        {
            get { return _EvteTor; }
            set { _EvteTor = value; }
        }
        
        /// <summary>
        /// Get/Set the name of the external tool.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Get/Set the path of the external tool.
        /// </summary>
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        /// <summary>
        /// Get the translated path, without templates.
        /// </summary>
        public string TranslatedPath
        {
            get { return GetTranslatedPath(); }
        }

        /// <summary>
        /// Get/Set the command line parameters of the external tool.
        /// </summary>
        public string Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }

        /// <summary>
        /// Get/Set the description of the external tool.
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// The logging object
        /// </summary>
        private log4net.ILog _Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Execute the external program.
        /// </summary>
        public void Execute()
        {
            try
            {
                _Log.Info("Startar [" + TranslatedPath + "] med parametrarna [" + Parameters + "]");
                Process p = new Process();
                p.StartInfo.FileName = TranslatedPath;
                p.StartInfo.Arguments = Parameters;
                p.StartInfo.UseShellExecute = true;
                p.Start();
            }
            catch (Exception exception)
            {
                _Log.Error("Kunde inte starta [" + TranslatedPath + "] med parametrarna [" + Parameters + "]", exception);
            }
        }

        /// <summary>
        /// Generate a path in which the templates are replaced.
        /// </summary>
        /// <returns>A translated path</returns>
        private string GetTranslatedPath()
        {
            string path = Path.Replace("%winsyspath%", Environment.GetFolderPath(Environment.SpecialFolder.System));
            path = path.Replace("%agdapath%", EvteTor.ClientMachine.CydemexPSPath);
            return path;
        }

        #region IComparable<ExternalTool> Members

        /// <summary>
        /// Compare to another instance of ExternalTool.
        /// </summary>
        /// <param name="other">The object to compare with.</param>
        /// <returns>0 if the same, -1 if we are smaller, 1 if we are bigger</returns>
        public int CompareTo(ExternalTool other)
        {
            return this.Name.CompareTo(other.Name);
        }

        #endregion
    }
}
