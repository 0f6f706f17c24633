using Match3Level;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Match3Engine
{
    /// <summary>
    /// Загружает из XML-файла или потока объект заданного типа.
    /// </summary>
    public sealed class LevelLoaderXML
    {
        private string _filename;
        private Stream _inputStream;
        /// <summary>
        /// Создает новый загрузчик из файла.
        /// </summary>
        /// <param name="filename">Имя загружаемого файла.</param>
        /// <exception cref="System.ArgumentNullException">Имя файла - пустой указатель.</exception>
        public LevelLoaderXML(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }

            _filename = filename;
            _inputStream = null;
        }

        /// <summary>
        /// Создает новый загрузчик из потока.
        /// </summary>
        /// <param name="stream">Входной поток.</param>
        /// <exception cref="System.ArgumentNullException">Поток - пустой указатель.</exception>
        public LevelLoaderXML(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            _filename = null;
            _inputStream = stream;
        }

        /// <summary>
        /// Загружает из файла объект заданного типа.
        /// </summary>
        /// <typeparam name="T">Тип загружаемого объекта.</typeparam>
        /// <returns>Загруженный объект.</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">XML-файл некорректный.</exception>
        public T Load<T>()
        {
            // The serializer is built for T on each call, so loading several types through one
            // loader costs a new serializer each time.
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // A file loader opens its stream lazily here; a stream loader uses the caller's stream
            // as given.
            if (_inputStream == null)
            {
                _inputStream = new FileStream(_filename, FileMode.Open, FileAccess.Read);
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are refused and no resolver is set, so a level file cannot pull in external
            // entities or expand declared ones.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            T loadedObject;
            using (XmlReader reader = XmlReader.Create(_inputStream, settings))
            {
                loadedObject = (T)serializer.Deserialize(reader);
            }
            // The stream is closed after one load, so a second Load on the same instance fails;
            // create a new loader per load.
            _inputStream.Close();
            return loadedObject;
        }

        /// <summary>
        /// Writes obj as XML to fileName, overwriting any existing file, in the named encoding
        /// (UTF-8 unless given).
        /// </summary>
        public void Save<T>(T obj, string fileName, string encodingString = "UTF-8")
        {
            var serializer = new XmlSerializer(typeof(T));
            // Throws if encodingString is not a name the platform recognises, before the file is
            // touched.
            var encoding = Encoding.GetEncoding(encodingString);

            using (var streamWriter = new StreamWriter(fileName, false, encoding))
            {
                serializer.Serialize(streamWriter, obj);
                streamWriter.Close();
            }
        }
    }
}
