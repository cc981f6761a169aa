/*
 * XmlSerializer variant that walks the resulting object graph after deserializing and calls
 * OnDeserialization on every object implementing IDeserializationCallback, which XmlSerializer
 * itself never does. The walk only enters types whose namespace starts with "IXNODEX" and stops
 * at classes marked with SerializationOpaqueAttribute. It follows public instance properties and
 * enumerates the ones implementing IEnumerable<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;

namespace IXNODEX
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]

    public class XmlSerializerWithCallbacks : XmlSerializer
    {
        private List<object> _deserializedObjects = new List<object>();

        public XmlSerializerWithCallbacks(Type type) : base (type) { }
        public XmlSerializerWithCallbacks(Type type, Type[] extraTypes) : base (type, extraTypes) { }

        /// <summary>
        /// Hides rather than overrides the base method, so callbacks only run when this method is
        /// called through an XmlSerializerWithCallbacks reference. Other Deserialize overloads skip
        /// them.
        /// </summary>
        public new object Deserialize(XmlReader xmlReader)
        {
            var res = base.Deserialize(xmlReader);
            CheckForDeserializationCallbacks(res);
            return res;
        }

        private void CheckForDeserializationCallbacks(object deserializedObject)
        {
            // A fresh visited list for each call ensures objects from earlier deserializations are
            // not skipped.
            _deserializedObjects = new List<object>();
            CheckForDeserializationCallbacksInternal(deserializedObject);
        }

        private void CheckForDeserializationCallbacksInternal(object deserializedObject)
        {
            if (deserializedObject == null) return;
            var t = deserializedObject.GetType();
            if (!t.Namespace.StartsWith("IXNODEX")) return;
            // Contains compares with Equals, so this check stops cycles and repeated references.
            // Distinct objects that compare equal through an overridden Equals are also visited
            // only once.
            if (_deserializedObjects.Contains(deserializedObject)) return;
            
            _deserializedObjects.Add(deserializedObject);

            var callback = deserializedObject as IDeserializationCallback;
            if (callback != null)
            {
                // Runs before the child properties are walked, so a parent's callback fires before
                // those of its children.
                callback.OnDeserialization(this);
            }

            // The opaque object's own callback has already run; only its properties are skipped.
            if (t.HasAttribute<SerializationOpaqueAttribute>()) return;

            var props = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var p in props)
            {
                // Only properties that cannot be read (indexed, no getter, ambiguous interface) are
                // skipped; an exception from a getter or from a nested callback reaches the caller.
                bool isEnumerable;
                object value;
                try
                {
                    isEnumerable = p.PropertyType.GetInterface(typeof(IEnumerable<>).FullName) != null;
                    value = p.GetValue(deserializedObject, null);
                }
                catch (TargetParameterCountException) { continue; } // probably couldn't get indexed property, etc
                catch (AmbiguousMatchException) { continue; }
                catch (ArgumentException) { continue; }

                if (isEnumerable)
                {
                    var enumerable = value as IEnumerable;
                    if (enumerable != null)
                    {
                        foreach (object thing in enumerable)
                        {
                            CheckForDeserializationCallbacksInternal(thing);
                        }
                    }
                }
                else
                {
                    CheckForDeserializationCallbacksInternal(value);
                }
            }
        }
    }
}
