/*
 * Extends the standard XML serializer so that, after any Deserialize overload returns, every
 * object reachable from the result through public properties and enumerable contents has
 * IDeserializationCallback.OnDeserialization invoked, a call the base serializer never makes. Each
 * overload delegates to the base and then starts a fresh walk over the resulting graph. The walk
 * keeps its visited list in an instance field, so concurrent deserializations on one instance
 * would share that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection
{
    public class XmlSerializerWithCallbacks : XmlSerializer
    {
        /// <summary>
        /// Objects already visited in the current walk, compared with Equals, so shared references
        /// and cycles are handled once; reset at the start of each walk.
        /// </summary>
        private List<object> _deserializedObjects = new List<object>();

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

        public XmlSerializerWithCallbacks(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace) : base(type, overrides, extraTypes, root, defaultNamespace)
        {
        }

        public XmlSerializerWithCallbacks(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace, string location) : base(type, overrides, extraTypes, root, defaultNamespace, location)
        {
        }

        /// <summary>
        /// These overloads hide rather than override, so a call through a reference typed as
        /// XmlSerializer reaches the base method and no callbacks run.
        /// </summary>
        public new object Deserialize(Stream stream)
        {
            object result = base.Deserialize(stream);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        public new object Deserialize(TextReader textReader)
        {
            object result = base.Deserialize(textReader);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        public new object Deserialize(XmlReader xmlReader)
        {
            object result = base.Deserialize(xmlReader);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        public new object Deserialize(XmlSerializationReader reader)
        {
            object result = base.Deserialize(reader);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        public new object Deserialize(XmlReader xmlReader, string encodingStyle)
        {
            object result = base.Deserialize(xmlReader, encodingStyle);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        public new object Deserialize(XmlReader xmlReader, XmlDeserializationEvents events)
        {
            object result = base.Deserialize(xmlReader, events);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        public new object Deserialize(XmlReader xmlReader, string encodingStyle, XmlDeserializationEvents events)
        {
            object result = base.Deserialize(xmlReader, encodingStyle, events);
            CheckForDeserializationCallbacks(result);
            return result;
        }

        private void CheckForDeserializationCallbacks(object deserializedObject)
        {
            _deserializedObjects = new List<object>();
            CheckForDeserializationCallbacksInternal(deserializedObject);
        }

        private void CheckForDeserializationCallbacksInternal(object deserializedObject)
        {
            if ( deserializedObject == null ) return;
            // Only objects whose type namespace starts with IXNODEX are notified or descended
            // into; a root that is itself a framework collection is therefore not walked at all.
            if ( !deserializedObject.GetType().Namespace.StartsWith("IXNODEX") ) return;
            if ( _deserializedObjects.Contains(deserializedObject) ) return;
            _deserializedObjects.Add(deserializedObject);

            // The callback runs before the properties are walked, so a parent is notified before
            // its children, and the serializer is passed as the sender.
            IDeserializationCallback callback = deserializedObject as IDeserializationCallback;
            if ( callback != null )
            {
                callback.OnDeserialization(this);
            }

            // Every public instance getter is invoked during the walk, including properties the
            // serializer never populated.
            PropertyInfo[] properties = deserializedObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach ( PropertyInfo prop in properties )
            {
                // Matches any closed IEnumerable<T> the property type implements, such as List<T>
                // and arrays, and also string, whose characters then fail the namespace test one
                // by one.
                if ( prop.PropertyType.GetInterface(typeof(IEnumerable<>).FullName) != null )
                {
                    // IENumerable
                    IEnumerable enumerable = prop.GetValue(deserializedObject, null) as IEnumerable;
                    if ( enumerable != null )
                    {
                        foreach ( object o in enumerable )
                        {
                            CheckForDeserializationCallbacksInternal(o);
                        }
                    }
                }
                else
                {
                    // Null and framework-typed values are passed on too and are filtered out at
                    // the top of the recursive call.
                    CheckForDeserializationCallbacksInternal(prop.GetValue(deserializedObject, null));
                }
            }
        }
    }
}
