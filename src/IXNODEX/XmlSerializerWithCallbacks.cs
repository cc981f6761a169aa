/*
 * Extends XmlSerializer so that each deserialization is followed by a walk over the resulting
 * object graph. The walk calls IDeserializationCallback.OnDeserialization on every reachable
 * object whose type's namespace starts with IXNODEX. Each Deserialize overload hides the base
 * method, calls it, and then starts the walk through CheckForDeserializationCallbacks, which
 * resets the visited list. The walk follows public, readable, non-indexed properties and descends
 * into enumerable properties element by element. Because the overloads use new instead of
 * override, calls made through an XmlSerializer-typed reference skip the callbacks.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace IXNODEX
{
    public class XmlSerializerWithCallbacks : XmlSerializer
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(XmlSerializerWithCallbacks));

        /// <summary>
        /// Holds the objects already visited in the current walk, which stops repeated callbacks
        /// and endless recursion on cycles. Contains uses Equals, so distinct objects that compare
        /// equal are visited only once.
        /// </summary>
        private System.Collections.Generic.List<object> _deserializedObjects = new System.Collections.Generic.List<object>();

        public XmlSerializerWithCallbacks(Type type) : base(type)
        {
        }

        public XmlSerializerWithCallbacks(XmlTypeMapping xmlTypeMapping) : base(xmlTypeMapping)
        {
        }

        public XmlSerializerWithCallbacks(Type type, string defaultNamespace) : base(type, defaultNamespace)
        {
        }

        public XmlSerializerWithCallbacks(Type type, Type[] extraTypes) : base(type, extraTypes)
        {
        }

        public XmlSerializerWithCallbacks(Type type, XmlAttributeOverrides overrides) : base(type, overrides)
        {
        }

        public XmlSerializerWithCallbacks(Type type, XmlRootAttribute root) : base(type, root)
        {
        }

        public XmlSerializerWithCallbacks(Type type, XmlAttributeOverrides overrides, Type[] extraTypes,
                             XmlRootAttribute root, string defaultNamespace) : base(type, overrides, extraTypes, root, defaultNamespace)
        {
        }

        public XmlSerializerWithCallbacks(Type type, XmlAttributeOverrides overrides, Type[] extraTypes,
                                  XmlRootAttribute root, string defaultNamespace, string location) : base(type, overrides, extraTypes, root, defaultNamespace, location)
        {
        }

        public new object Deserialize(Stream stream)
        {
            object deserializedObject = base.Deserialize(stream);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;

        }

        public new object Deserialize(TextReader textReader)
        {
            object deserializedObject = base.Deserialize(textReader);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;
        }

        public new object Deserialize(XmlReader xmlReader)
        {
            object deserializedObject = base.Deserialize(xmlReader);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;
        }

        public new object Deserialize(XmlSerializationReader reader)
        {
            object deserializedObject = base.Deserialize(reader);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;
        }

        public new object Deserialize(XmlReader xmlReader, string encodingStyle)
        {
            object deserializedObject = base.Deserialize(xmlReader, encodingStyle);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;
        }

        public new object Deserialize(XmlReader xmlReader, XmlDeserializationEvents events)
        {
            object deserializedObject = base.Deserialize(xmlReader, events);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;
        }

        public new object Deserialize(XmlReader xmlReader, string encodingStyle, XmlDeserializationEvents events)
        {
            object deserializedObject = base.Deserialize(xmlReader, encodingStyle, events);
            CheckForDeserializationCallbacks(deserializedObject);
            return deserializedObject;
        }


        private void CheckForDeserializationCallbacks(object deserializedObject)
        {
            // Reset on every call so objects from an earlier deserialization do not suppress
            // callbacks. Because this is instance state, two deserializations on one instance
            // share it.
            _deserializedObjects = new System.Collections.Generic.List<object>();
            CheckForDeserializationCallbacksInternal(deserializedObject);
        }

        private void CheckForDeserializationCallbacksInternal(object deserializedObject)
        {
            if (deserializedObject == null)
                return;
            Type type = deserializedObject.GetType();
            // Objects of types outside IXNODEX namespaces are neither called back nor descended
            // into. This means a root object such as a framework List ends the walk at once.
            if (!type.Namespace.StartsWith("IXNODEX"))
                return;
            if (_deserializedObjects.Contains(deserializedObject))
                return;
            // The object is marked visited before its callback and before descending, so a cycle
            // leading back to it stops here.
            _deserializedObjects.Add(deserializedObject);
            IDeserializationCallback asCallback = deserializedObject as IDeserializationCallback;
            if (asCallback != null)
            {

                // Callbacks run parent-first: this object's callback fires before its properties
                // are walked, so its children have not had their own callbacks yet.
                asCallback.OnDeserialization(this);
            }

            // Types marked SerializationOpaque still get their own callback, but their properties
            // are not walked.
            if (type.HasAttribute<SerializationOpaqueAttribute>())
                return;

            System.Reflection.PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                try { 
                // Properties whose type implements IEnumerable<T> are walked element by element. A
                // string implements IEnumerable<char>, so its characters are visited and then
                // dropped by the namespace check.
                if (property.PropertyType.GetInterface(typeof(System.Collections.Generic.IEnumerable<>).FullName)!=null)
                {
                        IEnumerable values = property.GetValue(deserializedObject, null) as IEnumerable;
                        if (values != null)
                        {
                            foreach (object value in values)
                            {
                                CheckForDeserializationCallbacksInternal(value);
                            }
                        }
                }
                else
                {
                        object propertyValue = property.GetValue(deserializedObject, null);
                        CheckForDeserializationCallbacksInternal(propertyValue);
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from a getter or from a nested callback are logged with the type
                    // and property name, and the loop continues with the next property.
                    _logger.Error("Deserialization callback of " + type.Name + "." + property.Name + " failed", e);
                }
            }
        }


    }
}
