// Stand-in for Polenter.Serialization's SharpSerializer (SharpSerializer library): a small
// reflective XML serializer written for this project. It writes the public read/write properties
// and public fields of an object graph (primitives, string, char, enums, decimal, DateTime, Guid,
// arrays, lists, dictionaries, nested objects, null), with a type name wherever the object's type
// is not the declared one, and reads them back. Type names are assembly-qualified; on reading,
// assemblies are matched by simple name among the loaded ones. Shared references and cycles are
// not tracked (each reference is written as its own copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace Polenter.Serialization
{
    /// <summary>Serializes an object graph to XML and back.</summary>
    public sealed class SharpSerializer
    {
        #region Fields
        private const int MaxDepth = 64;
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        #endregion

        #region Public API

        /// <summary>Writes <paramref name="data"/> as XML (UTF-8, no byte order mark) to <paramref name="stream"/>, left open.</summary>
        public void Serialize(object data, Stream stream)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                Write(writer, data, typeof(object), null, 0);
                writer.WriteEndDocument();
            }
        }

        /// <summary>Reads an object written by <see cref="Serialize(object, Stream)"/>. Throws on anything else.</summary>
        public object Deserialize(Stream stream)
        {
            var document = new XmlDocument();
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false }))
            {
                document.Load(reader);
            }
            return Read(document.DocumentElement, typeof(object));
        }
        #endregion

        #region Writing
        private static void Write(XmlWriter writer, object value, Type declared, string name, int depth)
        {
            if (depth > MaxDepth)
            {
                throw new InvalidOperationException("SharpSerializer: object graph too deep (cycle?)");
            }
            if (value == null)
            {
                writer.WriteStartElement("Null");
                WriteName(writer, name);
                writer.WriteEndElement();
                return;
            }
            Type type = value.GetType();
            if (IsSimple(type))
            {
                writer.WriteStartElement("Simple");
                WriteName(writer, name);
                WriteType(writer, type, declared);
                writer.WriteAttributeString("value", ToText(value));
                writer.WriteEndElement();
            }
            else if (value is IDictionary dictionary)
            {
                writer.WriteStartElement("Dictionary");
                WriteName(writer, name);
                WriteType(writer, type, declared);
                var args = GenericArguments(type, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WriteStartElement("Item");
                    Write(writer, entry.Key, args[0], null, depth + 1);
                    Write(writer, entry.Value, args[1], null, depth + 1);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            else if (value is IList list)
            {
                writer.WriteStartElement("Collection");
                WriteName(writer, name);
                WriteType(writer, type, declared);
                Type elementType = ElementType(type);
                foreach (object item in list)
                {
                    Write(writer, item, elementType, null, depth + 1);
                }
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("Complex");
                WriteName(writer, name);
                WriteType(writer, type, declared);
                foreach (var member in Members(type))
                {
                    Write(writer, member.Get(value), member.Type, member.Name, depth + 1);
                }
                writer.WriteEndElement();
            }
        }

        private static void WriteName(XmlWriter writer, string name)
        {
            if (name != null)
            {
                writer.WriteAttributeString("name", name);
            }
        }

        private static void WriteType(XmlWriter writer, Type type, Type declared)
        {
            if (type != declared)
            {
                writer.WriteAttributeString("type", type.AssemblyQualifiedName);
            }
        }

        private static string ToText(object value)
        {
            switch (value)
            {
                case string s: return s;
                case char c: return ((int)c).ToString(Invariant);
                case bool b: return b ? "True" : "False";
                case Enum e: return e.ToString("G");
                case DateTime d: return d.ToString("o", Invariant);
                case float f: return f.ToString("R", Invariant);
                case double d: return d.ToString("R", Invariant);
                case IFormattable f: return f.ToString(null, Invariant);
                default: return value.ToString();
            }
        }
        #endregion

        #region Reading
        private static object Read(XmlElement element, Type declared)
        {
            string typeName = element.GetAttribute("type");
            Type type = typeName.Length > 0 ? ResolveType(typeName) : declared;
            switch (element.Name)
            {
                case "Null":
                    return null;
                case "Simple":
                    return FromText(element.GetAttribute("value"), type);
                case "Dictionary":
                {
                    var dictionary = (IDictionary)Create(type);
                    var args = GenericArguments(type, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
                    foreach (var item in ChildElements(element))
                    {
                        var parts = ChildElements(item).ToList();
                        dictionary[Read(parts[0], args[0])] = Read(parts[1], args[1]);
                    }
                    return dictionary;
                }
                case "Collection":
                {
                    var items = ChildElements(element).Select(e => Read(e, ElementType(type))).ToList();
                    if (type.IsArray)
                    {
                        var array = Array.CreateInstance(type.GetElementType(), items.Count);
                        for (int i = 0; i < items.Count; i++)
                        {
                            array.SetValue(items[i], i);
                        }
                        return array;
                    }
                    var list = (IList)Create(type);
                    foreach (var item in items)
                    {
                        list.Add(item);
                    }
                    return list;
                }
                case "Complex":
                {
                    object result = Create(type);
                    var members = new Dictionary<string, Member>();
                    foreach (var member in Members(type))
                    {
                        members.TryAdd(member.Name, member);
                    }
                    foreach (var child in ChildElements(element))
                    {
                        if (members.TryGetValue(child.GetAttribute("name"), out var member))
                        {
                            object value = Read(child, member.Type);
                            // A null is only written over a non-null value (setters may not take null).
                            if (value != null || (!member.Type.IsValueType && member.Get(result) != null))
                            {
                                member.Set(result, value);
                            }
                        }
                    }
                    return result;
                }
                default:
                    throw new FormatException("SharpSerializer: unknown element " + element.Name);
            }
        }

        private static IEnumerable<XmlElement> ChildElements(XmlElement element)
        {
            return element.ChildNodes.OfType<XmlElement>();
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(char)) return (char)int.Parse(text, Invariant);
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(DateTime)) return DateTime.Parse(text, Invariant, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, Invariant);
            if (type == typeof(Guid)) return Guid.Parse(text);
            return Convert.ChangeType(text, type, Invariant);
        }

        private static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Resolves an assembly-qualified name, matching assemblies by simple name among the loaded ones.</summary>
        private static Type ResolveType(string name)
        {
            Type type = Type.GetType(name, LoadAssembly, (assembly, typeName, ignoreCase) =>
                assembly != null ? assembly.GetType(typeName, false, ignoreCase) : FindType(typeName), false);
            if (type == null)
            {
                throw new TypeLoadException("SharpSerializer: cannot resolve type " + name);
            }
            return type;
        }

        private static Assembly LoadAssembly(AssemblyName name)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name);
            if (loaded != null)
            {
                return loaded;
            }
            try
            {
                return Assembly.Load(new AssemblyName(name.Name));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type FindType(string typeName)
        {
            return Type.GetType(typeName, false)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
        }
        #endregion

        #region Type helpers
        private sealed class Member
        {
            public string Name;
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private static Type[] GenericArguments(Type type, Type genericInterface)
        {
            var match = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface);
            return match == null ? null : match.GetGenericArguments();
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            var args = GenericArguments(type, typeof(IList<>));
            return args == null ? typeof(object) : args[0];
        }

        /// <summary>Public instance properties with a public getter and setter (no indexers), then public non-readonly fields, in declaration order.</summary>
        private static IEnumerable<Member> Members(Type type)
        {
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.GetIndexParameters().Length == 0 && property.GetGetMethod() != null && property.GetSetMethod() != null)
                {
                    yield return new Member { Name = property.Name, Type = property.PropertyType, Get = property.GetValue, Set = property.SetValue };
                }
            }
            // This stub writes and reads public non-readonly fields as members too, after the
            // properties, unlike SharpSerializer itself, which serializes only public properties
            // and skips fields.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                {
                    yield return new Member { Name = field.Name, Type = field.FieldType, Get = field.GetValue, Set = field.SetValue };
                }
            }
        }
        #endregion
    }
}
