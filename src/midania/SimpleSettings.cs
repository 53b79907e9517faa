using System;
using System.IO;
using System.Xml;

namespace midania
{
    /// <summary>
    /// Stores values as root/section/ident elements, in a file or an XML string; in string mode
    /// Save hands the result out through OutputString.
    /// </summary>
    public class SimpleSettings
    {
        private string inputString;

        private bool isFileName;

        private bool loaded;

        private XmlDocument document;

        private XmlElement root;

        private XmlNode sectionNode;

        private XmlNode identNode;

        private string rootName;

        private bool applyLowerCase;

        private string outputString;

        public string OutputString
        {
            get
            {
                return outputString;
            }
        }

        /// <summary>
        /// An empty root name takes the default from the table. With lower case on, root, section
        /// and ident names are lowered on reads and writes alike. Malformed input makes Load throw
        /// from here.
        /// </summary>
        public SimpleSettings(string InputString, string RootName, bool ApplyLowerCase, bool IsInputStringFileName)
        {
            if (string.IsNullOrEmpty(RootName))
            {
                rootName = StringTable.Get(283140390);
            }
            else
            {
                rootName = RootName;
            }
            applyLowerCase = ApplyLowerCase;
            if (applyLowerCase)
            {
                rootName = rootName.ToLower();
            }
            SetOutputString(string.Empty);
            inputString = InputString;
            isFileName = IsInputStringFileName;
            Load();
        }

        private void SetOutputString(string value)
        {
            outputString = value;
        }

        public string ReadString(string Section, string Ident, string Default)
        {
            if (!loaded)
            {
                return Default;
            }
            if (applyLowerCase)
            {
                Section = Section.ToLower();
                Ident = Ident.ToLower();
            }
            // Section and Ident are XPath expressions relative to the root, so a plain name
            // matches the first child element of that name.
            sectionNode = root.SelectSingleNode(Section);
            if (sectionNode == null)
            {
                return Default;
            }
            identNode = sectionNode.SelectSingleNode(Ident);
            if (identNode == null)
            {
                return Default;
            }
            // An element that exists but is empty gives an empty string, not Default.
            return identNode.InnerText;
        }

        public bool ReadBool(string Section, string Ident, bool Default)
        {
            bool result = Default;
            string value = ReadString(Section, Ident, string.Empty);
            // Missing or empty text keeps Default; other text goes to Convert.ToBoolean, which
            // takes "True" or "false" in any case and throws FormatException otherwise.
            if (value != string.Empty)
            {
                result = Convert.ToBoolean(value);
            }
            return result;
        }

        public int ReadInteger(string Section, string Ident, int Default)
        {
            int result = Default;
            string value = ReadString(Section, Ident, string.Empty);
            if (value != string.Empty)
            {
                // Text that is not a whole number throws FormatException, or OverflowException
                // outside the int range.
                result = Convert.ToInt32(value);
            }
            return result;
        }

        public void WriteString(string Section, string Ident, string Value, bool AutoSave)
        {
            if (!loaded)
            {
                // Writing with nothing loaded starts a new document holding only the root.
                CreateDocument();
            }
            if (applyLowerCase)
            {
                Section = Section.ToLower();
                Ident = Ident.ToLower();
            }
            sectionNode = root.SelectSingleNode(Section);
            if (sectionNode == null)
            {
                sectionNode = document.CreateNode(XmlNodeType.Element, Section, string.Empty);
                root.AppendChild(sectionNode);
            }
            // Only the first matching element is updated; a section or ident is appended when none
            // matches.
            identNode = sectionNode.SelectSingleNode(Ident);
            if (identNode == null)
            {
                identNode = document.CreateNode(XmlNodeType.Element, Ident, string.Empty);
                sectionNode.AppendChild(identNode);
            }
            identNode.InnerText = Value;
            // With AutoSave false the change stays in memory until Save.
            if (AutoSave)
            {
                Save();
            }
        }

        public void WriteBool(string Section, string Ident, bool Value, bool AutoSave)
        {
            // Convert.ToString writes "True" or "False", which ReadBool reads back.
            WriteString(Section, Ident, Convert.ToString(Value), AutoSave);
        }

        public void WriteInteger(string Section, string Ident, int Value, bool AutoSave)
        {
            WriteString(Section, Ident, Convert.ToString(Value), AutoSave);
        }

        public void Save()
        {
            if (!loaded)
            {
                CreateDocument();
            }
            if (isFileName)
            {
                document.Save(inputString);
            }
            else
            {
                StringWriter stringWriter = new StringWriter();
                document.Save(stringWriter);
                SetOutputString(stringWriter.ToString());
            }
        }

        private void Load()
        {
            loaded = false;
            // A missing file or an empty string leaves loaded false: reads give defaults and the
            // first write starts a new document.
            if (isFileName)
            {
                if (!File.Exists(inputString))
                {
                    return;
                }
            }
            else if (string.IsNullOrEmpty(inputString))
            {
                return;
            }
            document = new XmlDocument();
            // No external DTD or entity is fetched while parsing.
            document.XmlResolver = null;
            if (isFileName)
            {
                document.Load(inputString);
            }
            else
            {
                document.Load(new StringReader(inputString));
            }
            root = document.DocumentElement;
            loaded = true;
        }

        /// <summary>
        /// Replaces any loaded document with one holding only a declaration and the root.
        /// </summary>
        private void CreateDocument()
        {
            document = new XmlDocument();
            document.AppendChild(document.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty));
            root = document.CreateElement(string.Empty, rootName, string.Empty);
            document.AppendChild(root);
            loaded = true;
        }
    }
}
