/*
 * Appends timestamped entries to a text file, holding either a given string or an object turned
 * into indented UTF-8 XML by XmlSerializer. The string overload is synchronized, so only one call
 * at a time opens the file into the shared static _fileStream. It then seeks to the end, writes a
 * header, the message and a footer through Log, and closes the file. Log depends on that stream
 * being open.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace ValleLio.WS.CIslem
{
    public static class ServisMesajCI
    {
        #region Dosya Yazma (Loglamak)

        /// <summary>
        /// Shared by MesajYaz and Log, and open only while a MesajYaz call is running.
        /// </summary>
        private static FileStream _fileStream;

        private static string SerializeObjecttoXml(Object item)
        {
            XmlSerializer xs = new XmlSerializer(item.GetType());
            MemoryStream memoryStream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            using (xmlTextWriter)
            {
                xs.Serialize(xmlTextWriter, item);
                // The bytes are read from the writer's underlying stream before the using block
                // disposes the writer; ToArray copies the whole buffer whatever the position.
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                string sonuc = new UTF8Encoding().GetString(memoryStream.ToArray());
                memoryStream.Dispose();
                return sonuc;
            }
        }

        public static void MesajYaz(string fileName, object item)
        {
            string sonuc = SerializeObjecttoXml(item);
            MesajYaz(fileName, sonuc);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static void MesajYaz(string fileName, string message)
        {
            // OpenOrCreate creates the file if needed, and the seek to End makes every write
            // append.
            _fileStream = new FileStream(fileName, FileMode.OpenOrCreate);

            _fileStream.Seek(0, SeekOrigin.End);

            Log(Environment.NewLine + "--" + DateTime.Now.ToString() + "--------" + Environment.NewLine);
            Log(message);
            Log(Environment.NewLine + "-----------------------------" + Environment.NewLine);
            _fileStream.Close();
        }



        static void Log(string message)
        {
            Byte[] title;

            char[] c = message.ToCharArray();

            title = System.Text.Encoding.UTF8.GetBytes(c);

            _fileStream.Write(title, 0, title.Length);
            _fileStream.Flush();
        }

        #endregion Dosya Yazma (Loglamak)
    }
}
