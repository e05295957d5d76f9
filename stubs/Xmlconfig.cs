// Stand-in for the outside library PLT.XMLConfig, which no package registry serves: it keeps
// settings in an XML file, reached by slash paths such as "Settings/defaultdbfile".
using System;
using System.IO;
using System.Xml;

namespace PLT.XMLConfig
{
    /// <summary>
    /// One XML settings file. The root of every path is the document itself.
    /// </summary>
    public class Xmlconfig
    {
        private XmlDocument doc = new XmlDocument();

        /// <summary>
        /// Loads fileName, or starts an empty document when it does not exist (the only way the
        /// program asks for it, with create true).
        /// </summary>
        public Xmlconfig(string fileName, bool create)
        {
            if (File.Exists(fileName))
                doc.Load(fileName);
        }

        public ConfigSetting Settings
        {
            get { return new ConfigSetting(doc); }
        }

        public void Save(string fileName)
        {
            doc.Save(fileName);
        }
    }

    /// <summary>
    /// One element of the settings file; its text is the setting's value.
    /// </summary>
    public class ConfigSetting
    {
        private XmlNode node;

        public ConfigSetting(XmlNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// The element at a slash path below this one, created when missing.
        /// </summary>
        public ConfigSetting this[string path]
        {
            get
            {
                XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
                XmlNode current = node;
                foreach (string name in path.Split('/'))
                {
                    XmlNode child = current.SelectSingleNode(name);
                    if (child == null)
                        child = current.AppendChild(doc.CreateElement(name));
                    current = child;
                }
                return new ConfigSetting(current);
            }
        }

        public string Value
        {
            get { return node.InnerText; }
            set { node.InnerText = value; }
        }

        public int intValue
        {
            get { return Convert.ToInt32(Value); }
            set { Value = value.ToString(); }
        }
    }
}
