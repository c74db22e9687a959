/*
 * Saves and loads objects as SharpSerializer XML files under Unity's persistentDataPath with the
 * .sakura extension. The text can optionally be scrambled with a fixed per-character substitution
 * table. The static constructor builds that table and its inverse before any method runs. Encrypt
 * and the Decrypt overloads walk the text line by line, swapping mapped characters and copying
 * unmapped ones. Several load and convert paths tell plain text from scrambled text by whether the
 * first character is '<'. LoadXML instead trusts its flag first and retries with the opposite
 * assumption when deserializing fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Polenter.Serialization;
using UnityEngine;

namespace Sakura.Core
{
    public static class XMLManager
    {
        #region Fields
        /// <summary>
        /// Appended to every name, so callers pass names without an extension. A custom path given
        /// to SaveXML or LoadXML gets it appended too.
        /// </summary>
        public const string XML_EXTENSION = ".sakura";
        /// <summary>
        /// Maps single-character strings, plus one Environment.NewLine entry, to their substitutes.
        /// Filled once in the static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<string, string> _ENCRYPTION;
        /// <summary>
        /// Inverse of _ENCRYPTION, built by swapping each key and value. Every substitute must
        /// therefore be distinct, or the static constructor throws on the duplicate key.
        /// </summary>
        private static readonly Dictionary<string, string> _DECRYPTION;
        #endregion Fields
        //======================== Static Methods ======================//
        #region Static Methods
        public static void SaveXML<XMLDataType>(string fileName, XMLDataType information, bool encryptXML = false, string filePath = "") where XMLDataType : class
        {
            // With the default empty filePath, "slot1" is saved to
            // persistentDataPath/slot1.sakura. When a filePath is given, fileName is ignored and
            // only the extension is appended to that path.
            string fullPath = filePath.Equals(string.Empty) ? Application.persistentDataPath + "/" + fileName + XML_EXTENSION : filePath + XML_EXTENSION;
            SharpSerializer serializer = new SharpSerializer();
            // FileMode.Create truncates an existing file, so an earlier save under the same path
            // is replaced.
            FileStream fileStream = new FileStream(fullPath, FileMode.Create);
            try
            {
                serializer.Serialize(information, fileStream);
            }
            finally
            {
                // Closed before the encryption step because that step reopens the same path, reads
                // it and then overwrites it.
                fileStream.Close();
            }
            if(encryptXML)
            {
                // Encryption is a second pass over the plain file just written: read it back,
                // substitute characters, then overwrite the file with the result.
                fileStream = new FileStream(fullPath, FileMode.Open);
                string encryptedXMLFile = Encrypt(fileStream);
                fileStream.Close();
                var writer = new StreamWriter(fullPath, false);
                // WriteLine adds one trailing line break after the scrambled text.
                writer.WriteLine(encryptedXMLFile);
                writer.Close();
            }
        }

        public static XMLDataType LoadXML<XMLDataType>(string fileName, bool isXMLEncrypted = false, string fullFilePathWithName = "") where XMLDataType : class
        {
            XMLDataType loadedData = null;
            // Builds the path the same way SaveXML does, so the same name and path arguments find
            // the saved file.
            string fullPath = fullFilePathWithName.Equals(string.Empty) ? Application.persistentDataPath + "/" + fileName + XML_EXTENSION : fullFilePathWithName + XML_EXTENSION;

            // A missing file returns null without throwing.
            if (File.Exists(fullPath))
            {
                SharpSerializer serializer = new SharpSerializer();
                FileStream fileStream = new FileStream(fullPath, FileMode.Open);
                try
                {
                    // On the first attempt the flag decides. Encrypted files are read whole,
                    // decrypted to a string and wrapped in a memory stream; plain files are
                    // deserialized straight from the file. A result of another type becomes null
                    // through "as" and does not trigger the retry.
                    loadedData = serializer.Deserialize(isXMLEncrypted ? CreateStreamFromString(Decrypt(fileStream)) : fileStream) as XMLDataType;
                    fileStream.Close();
                }
                catch (Exception)
                {
                    // Any exception from the first attempt, such as one caused by a wrong
                    // isXMLEncrypted flag, leads to a second attempt on a freshly opened stream
                    // that assumes the opposite format. This retry has no catch, so if it also
                    // fails the exception reaches the caller.
                    fileStream.Close();
                    fileStream = new FileStream(fullPath, FileMode.Open);
                    try
                    {
                        loadedData = serializer.Deserialize(isXMLEncrypted ? fileStream : CreateStreamFromString(Decrypt(fileStream))) as XMLDataType;
                    }
                    finally
                    {
                        fileStream.Close();
                    }
                }
            }

            return loadedData;
        }

        /// <summary>
        /// Returns the scrambled text of a file in the default folder without writing it back; the
        /// file itself is unchanged.
        /// </summary>
        public static string Encrypt(string fileName)
        {
            string encryptedXMLFile = string.Empty;
            using (FileStream fileStream = new FileStream(Application.persistentDataPath + "/" + fileName + XML_EXTENSION, FileMode.Open))
            {
                encryptedXMLFile = Encrypt(fileStream);
            }
            return encryptedXMLFile;
        }
        /// <summary>
        /// ReadLine drops the original line breaks, so the mapped newline entry is appended after
        /// each line instead. Characters with an entry in _ENCRYPTION are replaced and all others
        /// are copied as they are. The final character, which is the separator added after the last
        /// line, is then cut off. The reader is not disposed, so callers close the stream
        /// themselves.
        /// </summary>
        public static string Encrypt(FileStream toEncrypt)
        {
            string encryptedXMLFile = string.Empty;
            StreamReader streamReader = new StreamReader(toEncrypt);
            string currentLine = string.Empty;
            string valueOutput = string.Empty;
            while ((currentLine = streamReader.ReadLine()) != null)
            {
                foreach (char c in currentLine)
                {
                    if (_ENCRYPTION.TryGetValue(c.ToString(), out valueOutput))
                    {
                        encryptedXMLFile += valueOutput;
                    }
                    else
                    {
                        encryptedXMLFile += c;
                    }
                }
                encryptedXMLFile += _ENCRYPTION[Environment.NewLine];
            }
            encryptedXMLFile = encryptedXMLFile.Substring(0, encryptedXMLFile.Length - 1);
            return encryptedXMLFile;
        }

        /// <summary>
        /// Wraps the stream in a StreamReader and delegates to the reader overload. The caller
        /// still owns and closes the FileStream.
        /// </summary>
        public static string Decrypt(FileStream toDecrypt)
        {
            return Decrypt(new StreamReader(toDecrypt));
        }
        /// <summary>
        /// Inverse of Encrypt: each character found in _DECRYPTION is swapped back. Each line break
        /// read is replaced with _DECRYPTION[Environment.NewLine], which restores the character
        /// that Encrypt turned into a line break. As in Encrypt, the last character, added after
        /// the final line, is removed.
        /// </summary>
        public static string Decrypt(StreamReader toDecrypt)
        {
            string decryptedXMLFile = string.Empty;
            string currentLine = string.Empty;
            string valueOutput = string.Empty;
            while ((currentLine = toDecrypt.ReadLine()) != null)
            {
                foreach (char c in currentLine)
                {
                    if (_DECRYPTION.TryGetValue(c.ToString(), out valueOutput))
                    {
                        decryptedXMLFile += valueOutput;
                    }
                    else
                    {
                        decryptedXMLFile += c;
                    }
                }
                decryptedXMLFile += _DECRYPTION[Environment.NewLine];
            }
            decryptedXMLFile = decryptedXMLFile.Substring(0, decryptedXMLFile.Length - 1);
            return decryptedXMLFile;
        }

        /// <summary>
        /// Same decoding for text already in memory. Lines are split only on the exact
        /// Environment.NewLine sequence, unlike StreamReader.ReadLine, which also breaks on a lone
        /// carriage return or line feed.
        /// </summary>
        public static string Decrypt(string toDecrypt)
        {
            string decryptedXMLFile = string.Empty;
            string valueOutput = string.Empty;
            foreach (string currentLine in toDecrypt.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
            {
                foreach (char c in currentLine)
                {
                    if (_DECRYPTION.TryGetValue(c.ToString(), out valueOutput))
                    {
                        decryptedXMLFile += valueOutput;
                    }
                    else
                    {
                        decryptedXMLFile += c;
                    }
                }
                decryptedXMLFile += _DECRYPTION[Environment.NewLine];
            }
            decryptedXMLFile = decryptedXMLFile.Substring(0, decryptedXMLFile.Length - 1);
            return decryptedXMLFile;
        }

        /// <summary>
        /// Rewrites the file as decrypted text only when its first character is not '&lt;'. A file
        /// that already starts like XML is treated as plain and left untouched. The content is
        /// decrypted before this check, and that result is discarded for plain files.
        /// </summary>
        public static void DecryptFile(string fileName)
        {
            if (FileNameExists(fileName))
            {
                FileStream fileStream = new FileStream(GetFullPath(fileName), FileMode.Open);
                string decryptedXMLFile = Decrypt(fileStream);
                fileStream.Close();
                StreamReader decryptedCheckRead = new StreamReader(GetFullPath(fileName));
                if (((char)decryptedCheckRead.Read()).Equals('<'))
                {
                    decryptedCheckRead.Close();
                    return; //already decrypted, don't change it.
                }
                decryptedCheckRead.Close();
                var writer = new StreamWriter(Application.persistentDataPath + "/" + fileName + XML_EXTENSION, false);
                writer.WriteLine(decryptedXMLFile);
                writer.Close();
            }
        }

        /// <summary>
        /// Mirror of DecryptFile: the file is rewritten with scrambled text only while it still
        /// starts with '&lt;', that is, while it still looks like plain XML.
        /// </summary>
        public static void EncryptFile(string fileName)
        {
            if (FileNameExists(fileName))
            {
                FileStream fileStream = new FileStream(GetFullPath(fileName), FileMode.Open);
                string encryptedXMLFile = Encrypt(fileStream);
                fileStream.Close();
                StreamReader encryptedCheckRead = new StreamReader(GetFullPath(fileName));
                if (!((char)encryptedCheckRead.Read()).Equals('<'))
                {
                    encryptedCheckRead.Close();
                    return; //already encrypted, don't change it.
                }
                encryptedCheckRead.Close();
                var writer = new StreamWriter(Application.persistentDataPath + "/" + fileName + XML_EXTENSION, false);
                writer.WriteLine(encryptedXMLFile);
                writer.Close();
            }
        }

        /// <summary>
        /// The writer is flushed but not disposed, because disposing it would also close the
        /// MemoryStream. The position is reset to 0 so the deserializer reads from the start.
        /// StreamWriter writes UTF-8 by default.
        /// </summary>
        public static Stream CreateStreamFromString(string toConvert)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(toConvert);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Plain files, whose first character is '&lt;', are returned as they are, and any other
        /// file is decrypted. A missing file, or any read or decrypt error, yields an empty string.
        /// </summary>
        public static string LoadXMLAsString(string fileName)
        {
            string loadedData = string.Empty;
            if (FileNameExists(fileName))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(Application.persistentDataPath + "/" + fileName + XML_EXTENSION))
                    {
                        // Peek looks at the first character without consuming it, so ReadToEnd and
                        // Decrypt both still see the whole file.
                        loadedData = ((char)reader.Peek()).Equals('<') ? reader.ReadToEnd() : Decrypt(reader);
                    }
                }
                catch (Exception)
                {
                }
            }
            return loadedData;
        }
        /// <summary>
        /// Accepts plain or scrambled XML text and picks the path by the first character. Any
        /// failure returns null because the catch swallows it, including an empty string, where
        /// indexing the first character throws. A result of another type also comes back null
        /// through "as".
        /// </summary>
        public static XMLDataType ConvertXMLStringToClass<XMLDataType>(string toConvert) where XMLDataType : class
        {
            XMLDataType loadedData = null;
            try
            {
                SharpSerializer serializer = new SharpSerializer();
                Stream stream = toConvert[0].Equals('<') ? CreateStreamFromString(toConvert) : CreateStreamFromString(Decrypt(toConvert));
                loadedData = serializer.Deserialize(stream) as XMLDataType;
                stream.Close();
            }
            catch (Exception)
            {
            }

            return loadedData;
        }
        public static string GetFullPath(string fileName)
        {
            return Application.persistentDataPath + "/" + fileName + XML_EXTENSION;
        }
        /// <summary>
        /// Does nothing when the source file is missing. An existing target is deleted first
        /// because File.Move does not overwrite an existing file.
        /// </summary>
        public static void RenameFile(string currentFileName, string newFileName)
        {
            if (!FileNameExists(currentFileName))
            {
                return;
            }
            if (FileNameExists(newFileName))
            {
                File.Delete(GetFullPath(newFileName));
            }
            File.Move(GetFullPath(currentFileName), GetFullPath(newFileName));
        }
        /// <summary>
        /// Checks only the default location under persistentDataPath, so a file saved with a custom
        /// path in SaveXML is not found by this or the other name-based helpers.
        /// </summary>
        public static bool FileNameExists(string filename)
        {
            return File.Exists(Application.persistentDataPath + "/" + filename + XML_EXTENSION);
        }
        #endregion Static Methods
        #region Static Constructor
        /// <summary>
        /// Runs once before the class is first used, so both maps are ready for every method. Every
        /// key is a single character except the Environment.NewLine entry, which lets the
        /// line-based loops look up a separator the same way as a character.
        /// </summary>
        static XMLManager()
        {
            _ENCRYPTION = new Dictionary<string, string>();
            _ENCRYPTION.Add("a", "I");
            _ENCRYPTION.Add("b", "L");
            _ENCRYPTION.Add("c", "o");
            _ENCRYPTION.Add("d", "v");
            _ENCRYPTION.Add("e", "e");
            _ENCRYPTION.Add("f", "Y");
            _ENCRYPTION.Add("g", "O");
            _ENCRYPTION.Add("h", "u");
            _ENCRYPTION.Add("i", "F");
            _ENCRYPTION.Add("j", "l");
            _ENCRYPTION.Add("k", "0");
            _ENCRYPTION.Add("l", "r");
            _ENCRYPTION.Add("m", "a");
            _ENCRYPTION.Add("n", "M");
            _ENCRYPTION.Add("o", "y");
            _ENCRYPTION.Add("p", "H");
            _ENCRYPTION.Add("q", "w");
            _ENCRYPTION.Add("r", "E");
            _ENCRYPTION.Add("s", "m");
            _ENCRYPTION.Add("t", "b");
            _ENCRYPTION.Add("u", "A");
            _ENCRYPTION.Add("v", "R");
            _ENCRYPTION.Add("w", "4");
            _ENCRYPTION.Add("x", "s");
            _ENCRYPTION.Add("y", "S");
            _ENCRYPTION.Add("z", "i");
            _ENCRYPTION.Add("A", "n");
            _ENCRYPTION.Add("B", "g");
            _ENCRYPTION.Add("C", "(");
            _ENCRYPTION.Add("D", ">");
            _ENCRYPTION.Add("E", "/");
            _ENCRYPTION.Add("F", "<");
            _ENCRYPTION.Add("G", ")");
            _ENCRYPTION.Add("H", "G");
            _ENCRYPTION.Add("I", "U");
            _ENCRYPTION.Add("J", "d");
            _ENCRYPTION.Add("K", "N");
            _ENCRYPTION.Add("L", ".");
            _ENCRYPTION.Add("M", "B");
            _ENCRYPTION.Add("N", "@");
            _ENCRYPTION.Add("O", "D");
            _ENCRYPTION.Add("P", "'");
            _ENCRYPTION.Add("Q", "W");
            _ENCRYPTION.Add("R", "1");
            _ENCRYPTION.Add("S", "!");
            _ENCRYPTION.Add("T", "}");
            _ENCRYPTION.Add("U", "C");
            _ENCRYPTION.Add("V", "t");
            _ENCRYPTION.Add("W", "h");
            _ENCRYPTION.Add("X", "\\");
            _ENCRYPTION.Add("Y", "5");
            _ENCRYPTION.Add("Z", ",");
            _ENCRYPTION.Add("0", "[");
            _ENCRYPTION.Add("1", "c");
            _ENCRYPTION.Add("2", "{");
            _ENCRYPTION.Add("3", "Z");
            _ENCRYPTION.Add("4", "+");
            _ENCRYPTION.Add("5", "j");
            _ENCRYPTION.Add("6", "f");
            _ENCRYPTION.Add("7", "Q");
            _ENCRYPTION.Add("8", "-");
            _ENCRYPTION.Add("9", "\"");
            _ENCRYPTION.Add(".", "]");
            _ENCRYPTION.Add(",", "J");
            _ENCRYPTION.Add("/", "9");
            _ENCRYPTION.Add("\\", "q");
            _ENCRYPTION.Add("?", "T");
            _ENCRYPTION.Add("\"", "^");
            _ENCRYPTION.Add("'", Environment.NewLine);
            _ENCRYPTION.Add("-", "3");
            _ENCRYPTION.Add("+", "=");
            _ENCRYPTION.Add("(", "7");
            _ENCRYPTION.Add(")", "K");
            _ENCRYPTION.Add("{", "P");
            _ENCRYPTION.Add("}", "8");
            _ENCRYPTION.Add("!", "&");
            _ENCRYPTION.Add("@", "6");
            _ENCRYPTION.Add("$", "*");
            _ENCRYPTION.Add("%", "V");
            _ENCRYPTION.Add("^", "k");
            _ENCRYPTION.Add("&", "x");
            _ENCRYPTION.Add("*", "$");
            _ENCRYPTION.Add("[", "X");
            _ENCRYPTION.Add("]", "p");
            _ENCRYPTION.Add("=", "z");
            _ENCRYPTION.Add("<", "2");
            _ENCRYPTION.Add(">", "%");
            _ENCRYPTION.Add(Environment.NewLine, "?");

            _DECRYPTION = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in _ENCRYPTION)
            {
                _DECRYPTION.Add(pair.Value, pair.Key);
            }
        }
        #endregion Static Constructor
    }
}
