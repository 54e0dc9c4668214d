    /*
     * Wraps XmlSerializer to read objects from XML text or a stream, and to write an object to a
     * file while also returning the XML as a string.
     */
    using System;
    using System.Xml.Serialization;
    using System.IO;


    class XmlUtil
    {
        internal object Deserialize(Type type, String xml)
        {
            try
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlSerializer xmldes = new XmlSerializer(type);
                    // Any failure, including malformed XML or a type that XmlSerializer cannot
                    // handle, returns null instead of throwing.
                    return xmldes.Deserialize(sr);
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }


        internal object Deserialize(Type type, Stream stream)
        {
            XmlSerializer xmldes = new XmlSerializer(type);
            // Unlike the string overload, errors propagate here, and the stream is left open for
            // the caller to dispose.
            return xmldes.Deserialize(stream);
        }

        internal string Serializer(string fileName, Type type, object obj)
        {
            string curXml="";
            try
            {
                MemoryStream stream = new MemoryStream();
                XmlSerializer xmlser = new XmlSerializer(type);
                //创建序列化的实例

                using (TextWriter writer = new StreamWriter(fileName))
                {
                    xmlser.Serialize(writer, obj);//序列化对象
                }
                // Serializes a second time into memory so that the same XML can also be returned
                // as text.
                xmlser.Serialize(stream, obj);

                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                curXml = reader.ReadToEnd();
                reader.Dispose();

                stream.Dispose();


            }
            catch (Exception e)
            { }

            // Returns "" if anything above throws, including when the file cannot be written.
            return curXml;


        }
    }
