using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Samurai.Wakizashi.Validation.Rules;

namespace Samurai.Wakizashi.Validation.Reflection
{
	/// <summary>
	/// Provides an in-memory cache of type information; with an emphasis on rules applied to the properties
	/// of the type and any associated metadata
	/// </summary>
	public class ReflectionRegistry
	{
		#region fields
		private static readonly object syncRoot = new Object();
		/// <summary>
		/// Singleton; the map is static, so every reference shares one cache.
		/// </summary>
		public static readonly ReflectionRegistry Instance = new ReflectionRegistry();
		private static Dictionary<Type, Dictionary<string, IList<IRule>>> typeToRuleMap;
		#endregion

		#region constructors
		private ReflectionRegistry()
		{
			lock (syncRoot)
			{
				typeToRuleMap = new Dictionary<Type, Dictionary<string, IList<IRule>>>();
			}
		}
		#endregion

		#region public api
		/// <summary>
		/// Gets all the rules applied to a specific type.
		/// </summary>
		/// <param name="type">The type to find all the rules for.</param>
		/// <returns>A dictionary of type:<see cref="Samurai.Wakizashi.Validation.Rules.IRule"/> collection</returns>
		/// <remarks>Returned list is a copy each time; it can be manupulated safely.</remarks>
		public Dictionary<string, IList<IRule>> GetAllRulesAppliedToType(Type type)
		{
			lock (syncRoot)
			{
				// Read, scanned and copied under the lock, so no caller sees a type's rules half cached.
				if (!typeToRuleMap.ContainsKey(type))
				{
					CacheRuleToPropertyMapForType(type);
				}

				// A type with no rule attributes is never stored, so it is rescanned on every call.
				if (!typeToRuleMap.ContainsKey(type))
				{
					return new Dictionary<string, IList<IRule>>(0);
				}

				var cachedRules = typeToRuleMap[type];
				var returnList = new Dictionary<string, IList<IRule>>(cachedRules.Count);

				foreach (var kvp in cachedRules)
				{
					// Each rule is cloned so callers can bind it to a target without mutating the
					// cached instance.
					returnList.Add(kvp.Key, CloneRuleList(kvp.Value));
				}

				return returnList;
			}
		}

		/// <summary>
		/// Finds all rules published on a type and caches them.
		/// </summary>
		/// <param name="type">The type to find rules for.</param>
		/// <remarks>Will override any previous stored value type.</remarks>
		public static void CacheRuleToPropertyMapForType(Type type)
		{
			var properties = type.GetProperties();

			foreach (var property in properties)
			{
				// Matches attributes by an interface simply named "IRule", whatever its namespace.
				var attributes = property.GetCustomAttributes(true).Where(o => o.GetType().GetInterface("IRule") != null);
				var attributesList = attributes.ToList();

				if (attributesList.Count == 0) continue;

				var castAttrList = new List<IRule>(attributesList.Count);
				foreach (var rule in attributesList.Cast<IRule>())
				{
					// The cached rule is bound to the property with a null target; the clones
					// handed out get a real target later.
					rule.PropertyUnderValidation = new ValidatedProperty(property, null);
					castAttrList.Add(rule);
				}

				lock (syncRoot)
				{
					if (!typeToRuleMap.ContainsKey(type))
					{
						typeToRuleMap.Add(type, new Dictionary<string, IList<IRule>> { { property.Name, castAttrList } });
					}
					else if (!typeToRuleMap[type].ContainsKey(property.Name))
					{
						typeToRuleMap[type].Add(property.Name, castAttrList);
					}
					else
					{
						// A rescan replaces the rule list for that property outright.
						typeToRuleMap[type][property.Name] = castAttrList;
					}
				}
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Clone a <see cref="Samurai.Wakizashi.Validation.Rules.IRule"/> set.
		/// </summary>
		/// <param name="cachedRules">The <see cref="Samurai.Wakizashi.Validation.Rules.IRule"/> set to clone.</param>
		/// <returns></returns>
		private static IList<IRule> CloneRuleList(IEnumerable<IRule> cachedRules)
		{
			var returnList = new List<IRule>(cachedRules.Count());

			foreach (var cachedRule in cachedRules)
			{
				returnList.Add((IRule) cachedRule.Clone());
			}

			return returnList;
		}
		#endregion
	}
}
