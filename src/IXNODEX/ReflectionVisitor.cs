/*
 * Walks an object graph depth-first through public properties, calling the optional predicates to
 * prune objects and properties, and records each visited object so shared or cyclic references are
 * walked only once. Collection values are not visited themselves; each of their elements is
 * visited with the property that held the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IXNODEX
{
	/// <summary>
	/// Implementa el patrón de diseño Visitor para recorrer grafos de
	/// objetos por medio de Reflection.
	/// </summary>
	public class ReflectionVisitor
	{
		/// <summary>
		/// Lógica a aplicar al momento de visitar a un objeto
		/// con este ReflectionVisitor
		/// </summary>
		public Func<object, PropertyInfo, bool> Predicate { get; set; }
		public Func<PropertyInfo, bool> PredicateProperty { get; set; }

		/// <summary>
		/// Lista de objetos a los que ya visitamos, para evitar cíclos
		/// </summary>
		private HashSet<object> _visitedObjects;


		public ReflectionVisitor()
		{
			this.Reset();
		}
		/// <summary>
		/// Clears the visited set; call it before reusing an instance, since otherwise a second
		/// Visit stops at every object the first walk reached.
		/// </summary>
		public void Reset()
		{
			_visitedObjects = new HashSet<object>();
		}

		public void Visit(object obj)
		{
			VisitInternal(obj, null);
		}

		private void VisitInternal(object obj, PropertyInfo fromProperty)
		{
			if (obj == null) return;

			Type objType = obj.GetType();

			/*
			 * Omitimos algunos tipos básicos. Por defecto evitamos
			 * primitivos, ya que no hace sentido recorrerlos.
			 */
			if (objType.IsPrimitive)
				return;

			// Runs before the visited check, so Predicate is called again each time an
			// already-seen object is reached; returning false prunes the object and everything
			// under it.
			if (Predicate != null)
			{
				if (!Predicate(obj, fromProperty))
					return;
			}

			/*
			 * Evitamos cíclos reventando si ya habíamos visitado este objeto
			 */
			if (_visitedObjects.Contains(obj)) 
				return;

			_visitedObjects.Add(obj);

			/*
			 * Sacamos todas las propiedades y si alguna es complejo,
			 * recorremos recursivamente.
			 */
			var properties = objType.GetProperties();
			foreach(var prop in properties)
			{
				var propType = prop.PropertyType;

				// Evitamos visitarlos si son primitivos o strings
				if (propType.IsPrimitive || propType == typeof(string))
					continue;
				
				if (PredicateProperty != null)
				{
					if (!PredicateProperty(prop))
						continue;
				}

				object child;
				// A getter that throws, or an indexer property, which needs arguments that
				// GetValue is not given, just skips that property.
				try
				{
					child = prop.GetValue(obj, null);
				}
				catch
				{
					continue;
				}

				/*
				 * Si es enumerable, tenemos que recorrer cada
				 * child
				 */
				if (child is IEnumerable)
				{
					var enumerable = child as IEnumerable;

					foreach (var enumerableObj in enumerable)
					{
						VisitInternal(enumerableObj, prop);
					}
				}
				else
					VisitInternal(child, prop);
			}
		}
	}
}
