/*
 * Keeps the user's settings as one XmlDocument in memory, loaded when the single instance is
 * created. Reads and writes both lock that document. Every write saves the whole file at once, so
 * a value survives a restart as soon as it is set.
 */
using System;
using System.IO;
using System.Xml;

namespace garvilia
{
    /// <summary>
    /// 读写保存在用户目录中的设置文件，每项设置为根节点下的一个元素，修改后立即保存。
    /// 用户还没有设置文件时，从程序目录中的默认设置文件复制一份。
    /// </summary>
    class XmlTool
    {
        private const String settingFileName = "PrintInfo.xml";
        private static readonly XmlTool instance = new XmlTool();

        private readonly String settingFile = Global.configFileSavedPath + settingFileName;
        private readonly XmlDocument settings = new XmlDocument();

        private XmlTool()
        {
            if (!File.Exists(settingFile))
            {
                // Throws when the program folder has no default file, and then the instance cannot
                // be created.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settingFileName), settingFile);
            }
            settings.Load(settingFile);
        }

        public static XmlTool GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 没有此项时返回""
        /// </summary>
        public String GetXmlInformation(String name)
        {
            return GetXmlInformation(name, null);
        }

        public String GetXmlInformation(String name, String attribute)
        {
            lock (settings)
            {
                // The indexer returns the first child element with this name, or null.
                XmlElement node = settings.DocumentElement[name];
                if (node == null)
                    return "";
                // A missing attribute also yields "", because GetAttribute returns an empty string
                // for it.
                return attribute == null ? node.InnerText : node.GetAttribute(attribute);
            }
        }

        public void ModifyXmlInformation(String name, String value)
        {
            ModifyXmlInformation(name, null, value);
        }

        public void ModifyXmlInformation(String name, String attribute, String value)
        {
            lock (settings)
            {
                XmlElement node = settings.DocumentElement[name];
                // An unknown name becomes a new element at the end of the root, so any name can be
                // written.
                if (node == null)
                    node = (XmlElement)settings.DocumentElement.AppendChild(settings.CreateElement(name));
                if (attribute == null)
                    node.InnerText = value;
                else
                    node.SetAttribute(attribute, value);
                settings.Save(settingFile);
            }
        }
    }
}
