/*
 * Keeps one SaveMangerClass in memory and loads or stores it as SaveMangerClass.xml, a relative
 * path resolved against the working directory. readXMLAndsetParm replaces saveMgeClass only when
 * the file exists and deserializes to that type; otherwise the object already held stays.
 */
using System.IO;

namespace MultDigltal_Dll_Space
{
    /// <summary>
    /// xml文件读取保存类，文件在工作目录下
    /// </summary>
    class Class_ReadSaveXML
    {
        string strFileName = "SaveMangerClass.xml";

        internal SaveMangerClass saveMgeClass = new SaveMangerClass();

        /// <summary>
        /// 读取xml到saveMgeClass，文件不存在或解析失败返回false
        /// </summary>
        internal bool readXMLAndsetParm()
        {
            if (!File.Exists(strFileName))
            {
                return false;
            }
            SaveMangerClass saveMge = new XmlUtil().Deserialize(typeof(SaveMangerClass), File.ReadAllText(strFileName)) as SaveMangerClass;
            if (saveMge == null)
            {
                return false;
            }
            saveMgeClass = saveMge;
            return true;
        }

        /// <summary>
        /// 保存saveMgeClass到xml
        /// </summary>
        internal void saveXML()
        {
            // Writes whatever saveMgeClass holds, including the default object if nothing was
            // read.
            new XmlUtil().Serializer(strFileName, typeof(SaveMangerClass), saveMgeClass);
        }
    }
}
