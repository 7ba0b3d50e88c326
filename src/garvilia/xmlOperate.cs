/*
 * Appends one print-history record to the history file, reading the whole file again and saving it
 * on each call.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace garvilia
{
    /// <summary>
    /// 打印历史文件：每个完成或删除的打印工作列为一个printerJob元素，按时间先后追加在文件末尾
    /// </summary>
    class xmlOperate
    {
        /// <summary>
        /// info为Global.gridItemName顺序的7项内容；文件不存在时新建
        /// </summary>
        public void addDataToXmlFile(ArrayList info)
        {
            String filename = Global.configFileSavedPath + Global.configFileName;
            XmlDocument xDoc = new XmlDocument();
            if (File.Exists(filename))
                xDoc.Load(filename);
            else
                xDoc.AppendChild(xDoc.CreateElement("printHistory"));

            XmlElement job = xDoc.CreateElement("printerJob");
            // Element names come from Global.gridItemName and values from the same index, so info
            // needs at least seven strings, and an entry that is not a string fails the cast.
            for (int i = 0; i < Global.gridItemName.Length; i++)
            {
                XmlElement item = xDoc.CreateElement(Global.gridItemName[i]);
                item.InnerText = (String)info[i];
                job.AppendChild(item);
            }
            xDoc.DocumentElement.AppendChild(job);
            xDoc.Save(filename);
        }
    }
}
