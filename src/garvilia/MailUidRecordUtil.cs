/*
 * Keeps a small XML file that maps each mail account to the UID of the last mail already handled
 * for it. The file is a root HandledMailUid element holding one child per account; the child's
 * name is built from the account name and its text is the UID. createRecordXmlFile must run first
 * so that the file exists. After that, getNodeContent, setNodeContent and addNode each load,
 * change and save the whole file on their own.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

namespace garvilia
{
    class MailUidRecordUtil
    {
        /// <summary>
        /// mDir and mFileName are joined by plain concatenation, so mDir must end with a path
        /// separator for the file to land inside the directory.
        /// </summary>
        private String mDir;
        private String mFileName;
        private LogInfo log = LogInfo.GetInstance();

        public MailUidRecordUtil(String dir,String fileName)
        {
            this.mDir = dir;
            this.mFileName = fileName;
        }

        /**
         * 创建读写邮件UID的xml文档
         */
        public void createRecordXmlFile()
        {
            if (!Directory.Exists(mDir))
            {
                Directory.CreateDirectory(mDir);
            }
            string fileAbsPath = mDir + mFileName;
            if (!File.Exists(fileAbsPath))
            {
                // File.Create leaves the file open, so it is closed here before initRecordXmlFile
                // reopens the same path for writing.
                FileStream createFile = File.Create(fileAbsPath);
                createFile.Close();
                log.WriteLine("create xml file to record mail uid: " + fileAbsPath);
                // Only a new file gets the empty root; an existing one keeps its account entries.
                initRecordXmlFile();
            }
        }

        /**
         * 初始化xml文档内的根节点
         */
        private void initRecordXmlFile()
        {
            string fileAbsPath = mDir + mFileName;
            try
            {
                System.Text.Encoding coding = System.Text.Encoding.GetEncoding("UTF-8");
                System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(fileAbsPath, coding);
                writer.Formatting = System.Xml.Formatting.Indented;
                // Passing true writes standalone="yes" in the declaration; the file then holds
                // just that declaration and an empty HandledMailUid element.
                writer.WriteStartDocument(true);
                writer.WriteStartElement("HandledMailUid");
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }
            catch (Exception ex1)
            {
                log.WriteLine("[createXmlFile]" + ex1.Message);
                Console.WriteLine("******************* Create config xml error! ******************");
                return;
            }
        }

        /**
         * 通过邮箱账号获得该账号已经收取过的最后一将邮件的UID
         **/
        public string getNodeContent(String nodeName)
        {
            String result = null;
            string fileAbsPath = mDir + mFileName;
            // The @ becomes _ and Uid_ is prefixed, e.g. account box@host maps to element
            // Uid_box_host; addNode and setNodeContent build names the same way.
            String targetNode = "Uid_" + nodeName.Replace('@', '_');
            try
            {
                System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();
                // With no resolver set, external DTDs and entities in the file are not fetched.
                XMLDoc.XmlResolver = null;
                XMLDoc.Load(fileAbsPath);
                // The XML declaration comes first, so the last child is the HandledMailUid element
                // that initRecordXmlFile wrote.
                XmlNode root = XMLDoc.LastChild;//只有一个根节点
                XmlNodeList nodeList = root.ChildNodes;
                foreach (XmlNode node in nodeList)
                {
                    // The loop does not stop at a match, so if an account has several elements the
                    // last one's text is returned; null comes back when none match or the file
                    // can't be read.
                    if (node.Name.Equals(targetNode))
                    {
                        result = node.InnerText;
                    }
                }
            }
            catch (Exception ex1)
            {
                log.WriteLine("getNodeContent error: " + ex1.Message);
            }
            return result;
        }

        /**
         * 设置邮箱账号所对应的邮件UID
         */
        public Boolean setNodeContent(String nodeName, String value)
        {
            Boolean result = false;
            string fileAbsPath = mDir + mFileName;
            String targetNode ="Uid_"+ nodeName.Replace('@', '_');
            try
            {
                System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();
                XMLDoc.XmlResolver = null;
                XMLDoc.Load(fileAbsPath);
                XmlNode root = XMLDoc.LastChild;//只有一个根节点
                XmlNodeList nodeList = root.ChildNodes;
                foreach (XmlNode node in nodeList)
                {
                    // Every matching element is updated, and the file is saved even when nothing
                    // matched; false then tells the caller to use addNode instead.
                    if (node.Name.Equals(targetNode))
                    {
                        node.InnerText = value;
                        result = true;
                    }
                }
                XMLDoc.Save(fileAbsPath);
                return result;
            }
            catch (Exception ex1)
            {
                log.WriteLine("setNodeContent error: " + ex1.Message);
                return false;
            }
        }

        /// <summary>
        /// Appends a new account element without checking for an existing one, so calling it twice
        /// for the same account leaves two elements.
        /// </summary>
        public void addNode(String nodeName, String value)
        {
            String fileAbsPath = mDir + mFileName;
            String addNodeName = "Uid_" + nodeName.Replace('@', '_');
            try
            {
                System.Xml.XmlDocument XMLDoc = new System.Xml.XmlDocument();
                XMLDoc.XmlResolver = null;
                XMLDoc.Load(fileAbsPath);
                XmlElement appendNode = XMLDoc.CreateElement(addNodeName);
                appendNode.InnerText = value;
                // Load or save failures are only logged, and the file on disk stays unchanged.
                XMLDoc.DocumentElement.AppendChild(appendNode);
                XMLDoc.Save(fileAbsPath);
            }
            catch (Exception ex1)
            {
                log.WriteLine("addNode error: " + ex1.Message);
            }
        }
    }
}
