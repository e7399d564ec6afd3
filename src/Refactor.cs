using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace DebtManager
{
    /// <summary>
    /// The finances document and the licence state.
    /// </summary>
    public class Refactor
    {
        private const int EvaluationDays = 30;

        private Settings _settings;
        private string _dataPath;
        private bool _expired;

        public Refactor(Settings settings, string dataPath)
        {
            _settings = settings;
            _dataPath = dataPath;
            if (_settings.Finances == null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<finances analysis=\"50\"><debts/><expenses/><income/><reserves/><projected><debts/></projected></finances>");
                doc.DocumentElement.SetAttribute("started", DateTime.Today.ToShortDateString());
                _settings.Finances = doc;
            }
        }

        /// <summary>
        /// The folder for the data files and the licence file, created if missing. The
        /// environment variable DEBTMANAGER_DATA, when set, names another folder.
        /// </summary>
        internal static string DataFolder
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("DEBTMANAGER_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DebtManager");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public string Contents
        {
            get { return _settings.Finances.OuterXml; }
        }

        public bool Exists
        {
            get { return Directory.GetFiles(_dataPath, "*.lic").Length > 0; }
        }

        public bool Set
        {
            get { return _settings.UserCode.Length > 0 && LicenseCheck.Accepts(MachineCode(), _settings.UserCode); }
        }

        public string Title
        {
            get { return Set ? "Debt Manager" : "Debt Manager (Evaluation copy)"; }
        }

        public XmlNode Node(string xpath)
        {
            return _settings.Finances.SelectSingleNode(xpath);
        }

        public XmlNodeList Nodes(string xpath)
        {
            return _settings.Finances.SelectNodes(xpath);
        }

        public XmlNode DeepImport(XmlNode node)
        {
            return _settings.Finances.ImportNode(node, true);
        }

        /// <summary>
        /// Replaces the document with data. Returns true on failure: data that is not a finances
        /// document, or one whose evaluation is over (or has no start date) while no user code
        /// is accepted; CanLoad() is then false.
        /// </summary>
        public bool Load(string data)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(data);
            }
            catch (XmlException)
            {
                return true;
            }
            if (doc.DocumentElement.Name != "finances")
                return true;
            if (!Set && !Running(doc))
            {
                _expired = true;
                return true;
            }
            _settings.Finances = doc;
            _expired = false;
            return false;
        }

        public bool CanLoad()
        {
            return Set || (!_expired && Running(_settings.Finances));
        }

        /// <summary>
        /// A code computed from this machine, the same on every call: the first 8 bytes of a
        /// SHA1 hash, as four groups of hex digits.
        /// </summary>
        public string MachineCode()
        {
            string source = Environment.MachineName + Environment.UserName + Environment.ProcessorCount + Environment.OSVersion;
            byte[] hash;
            using (SHA1 sha = SHA1.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
            }
            string hex = BitConverter.ToString(hash, 0, 8).Replace("-", "");
            return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
        }

        public void AssignLoad(string fileName)
        {
            _settings.LoadFile = fileName;
        }

        /// <summary>
        /// True while the evaluation started on the document's start date is running.
        /// </summary>
        private static bool Running(XmlDocument doc)
        {
            DateTime started;
            return DateTime.TryParse(doc.DocumentElement.GetAttribute("started"), out started) && (DateTime.Today - started).TotalDays <= EvaluationDays;
        }
    }
}
