// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Content): the content manager. Types the game
// gives a ContentTypeReader for are read from name.xnb by it, songs from name.wav; other assets need
// name.xnb to exist and are blank placeholders. Missing files throw ContentLoadException, as in XNA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private static readonly Dictionary<Type, Type> readerTypes = new Dictionary<Type, Type>();

        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            RootDirectory = string.Empty;
        }

        /// <summary>
        /// The folder asset names are relative to (itself relative to the working directory).
        /// </summary>
        public string RootDirectory { get; set; }

        /// <summary>
        /// Loads the asset once per name and hands out the same object after that, until Unload.
        /// Backslashes in the name are folder separators.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                throw new ArgumentNullException("assetName");
            }

            string path = ToPath(Path.Combine(RootDirectory ?? string.Empty, assetName));
            object asset;
            if (loaded.TryGetValue(path, out asset))
            {
                if (!(asset is T))
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\": it was loaded as "
                        + asset.GetType().Name + ", not " + typeof(T).Name + ".");
                }
                return (T)asset;
            }

            T result = ReadAsset<T>(assetName, path);
            loaded.Add(path, result);
            return result;
        }

        public virtual void Unload()
        {
            // Unlike XNA's Unload, which also disposes each loaded asset that is IDisposable, this
            // stub only forgets its cached assets, so the next Load reads them again.
            loaded.Clear();
        }

        private static T ReadAsset<T>(string assetName, string path)
        {
            // XNA learns an asset's reader from the type-reader list in the .xnb header; this stub
            // instead searches the loaded assemblies for a ContentTypeReader<T> subclass and hands
            // it the whole file as payload.
            Type readerType = FindReaderType(typeof(T));
            if (readerType != null)
            {
                string file = RequireFile(assetName, path + ".xnb");
                ContentTypeReader<T> reader = (ContentTypeReader<T>)Activator.CreateInstance(readerType, true);
                try
                {
                    using (ContentReader input = new ContentReader(File.OpenRead(file)))
                    {
                        return reader.Read(input, default(T));
                    }
                }
                catch (Exception e)
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\" from " + file + ": "
                        + e.Message, e);
                }
            }

            // In XNA a Song comes from its .xnb, which points to a separate media file; this stub
            // reads name.wav and keeps only its name and length.
            if (typeof(T) == typeof(Song))
            {
                string file = RequireFile(assetName, path + ".wav");
                return (T)(object)new Song(assetName, WaveDuration(assetName, file));
            }

            // Unlike XNA, these assets are not read from their .xnb: the file only has to exist,
            // and a blank object is returned, such as a 1x1 texture.
            object placeholder;
            if (typeof(T) == typeof(Texture2D))
            {
                placeholder = new Texture2D(1, 1);
            }
            else if (typeof(T) == typeof(TextureCube))
            {
                placeholder = new TextureCube();
            }
            else if (typeof(T) == typeof(Model))
            {
                placeholder = new Model(assetName);
            }
            else if (typeof(T) == typeof(SpriteFont))
            {
                placeholder = new SpriteFont();
            }
            else if (typeof(T) == typeof(Effect))
            {
                placeholder = new Effect();
            }
            else
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\": no content reader for "
                    + typeof(T).FullName + ".");
            }
            RequireFile(assetName, path + ".xnb");
            return (T)placeholder;
        }

        private static string ToPath(string name)
        {
            return name.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        private static string RequireFile(string assetName, string file)
        {
            if (!File.Exists(file))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found: " + file);
            }
            return file;
        }

        /// <summary>
        /// The length of a WAV file's sound: its data chunk's size over the byte rate in its fmt chunk.
        /// </summary>
        private static TimeSpan WaveDuration(string assetName, string file)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                Stream stream = reader.BaseStream;
                if (stream.Length < 12 || ReadTag(reader) != "RIFF")
                {
                    throw NotWave(assetName, file);
                }
                reader.ReadUInt32();
                if (ReadTag(reader) != "WAVE")
                {
                    throw NotWave(assetName, file);
                }

                long byteRate = 0;
                while (stream.Length - stream.Position >= 8)
                {
                    string tag = ReadTag(reader);
                    long size = reader.ReadUInt32();
                    if (tag == "fmt " && size >= 12)
                    {
                        reader.ReadUInt16();
                        reader.ReadUInt16();
                        reader.ReadUInt32();
                        byteRate = reader.ReadUInt32();
                        stream.Seek(size - 12, SeekOrigin.Current);
                    }
                    else if (tag == "data")
                    {
                        if (byteRate <= 0)
                        {
                            break;
                        }
                        return TimeSpan.FromSeconds((double)size / byteRate);
                    }
                    else
                    {
                        stream.Seek(size, SeekOrigin.Current);
                    }
                    if (size % 2 == 1)
                    {
                        stream.Seek(1, SeekOrigin.Current);
                    }
                }
            }
            throw NotWave(assetName, file);
        }

        private static string ReadTag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        private static ContentLoadException NotWave(string assetName, string file)
        {
            return new ContentLoadException("Error loading \"" + assetName + "\": " + file
                + " is not a WAV file with fmt and data chunks.");
        }

        /// <summary>
        /// The concrete ContentTypeReader&lt;T&gt; subclass in a loaded assembly, or null.
        /// </summary>
        private static Type FindReaderType(Type targetType)
        {
            lock (readerTypes)
            {
                Type found;
                if (readerTypes.TryGetValue(targetType, out found))
                {
                    return found;
                }

                Type wanted = typeof(ContentTypeReader<>).MakeGenericType(targetType);
                Assembly stubs = typeof(ContentManager).Assembly;
                string stubsName = stubs.GetName().Name;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly != stubs && !References(assembly, stubsName))
                    {
                        continue;
                    }
                    foreach (Type type in LoadableTypes(assembly))
                    {
                        if (type != null && !type.IsAbstract && !type.ContainsGenericParameters
                            && wanted.IsAssignableFrom(type))
                        {
                            found = type;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                // Only a reader found is kept: the game's assembly may not be loaded yet.
                if (found != null)
                {
                    readerTypes[targetType] = found;
                }
                return found;
            }
        }

        private static bool References(Assembly assembly, string name)
        {
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                if (reference.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Reads an asset's payload (the .xnb file holds the reader's data only, no header).
    /// </summary>
    public sealed class ContentReader : BinaryReader
    {
        /// <summary>
        /// Offers only BinaryReader's methods here; XNA's ContentReader adds readers such as
        /// ReadObject and ReadVector3.
        /// </summary>
        internal ContentReader(Stream input)
            : base(input)
        {
        }
    }

    public abstract class ContentTypeReader<T>
    {
        protected ContentTypeReader()
        {
        }

        protected internal abstract T Read(ContentReader input, T existingInstance);
    }
}
