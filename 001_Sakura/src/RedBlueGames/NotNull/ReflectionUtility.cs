using System;
using System.Collections.Generic;
using System.Reflection;

namespace RedBlueGames.NotNull
{
	/// <summary>
	/// Reflection utility.
	/// </summary>
    public static class ReflectionUtility
    {
		/// <summary>
		/// Gets all fields on an object that contain the Attribute that is part of T.
		/// </summary>
		/// <returns>The fields with attribute from type.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <param name="classToInspect">Class to inspect.</param>
		/// <param name="reflectionFlags">Reflection flags.</param>
		public static List<FieldInfo> GetFieldsWithAttributeFromType<T>(Type classToInspect, BindingFlags reflectionFlags = BindingFlags.Default)
		{
			// An empty list, never null, is returned when no field carries T.
			List<FieldInfo> fieldsWithAttribute = new List<FieldInfo>();

			FieldInfo[] fields;
			// Default means no flags were passed; the parameterless GetFields returns only public
			// fields.
			if (reflectionFlags == BindingFlags.Default)
			{
				fields = classToInspect.GetFields();
			}
			else
			{
				fields = classToInspect.GetFields(reflectionFlags);
			}

			// Get all attributes from the field.
			foreach (FieldInfo field in fields)
			{
				var attributes = Attribute.GetCustomAttributes(field);

				// Check for an attribute of type T.
				foreach (var attribute in attributes)
				{
					// This is an exact type match, so attributes derived from T are not counted.
					if (attribute.GetType() == typeof(T))
					{
						fieldsWithAttribute.Add(field);
						// Stop at the first match so each field is added only once.
						break;
					}
				}
			}

			return fieldsWithAttribute;
		}
    }
}
