using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Reads XML into the tree. An element is an item: its name is the id, its own text the value,
	/// and its "type" attribute the class to create (found by name among the loaded assemblies,
	/// TreeItem when absent). The document element stands for the root.
	/// </summary>
	public class XMLData
	{
		public readonly TreeItem root = new TreeItem();

		private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>
		/// Merges the document into the tree: an element whose id an item already has merges into
		/// that item (its text, when it has any, replaces the value); other elements are added.
		/// </summary>
		public void addXMLFromString(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.LoadXml(xml);
			mergeChildren(root, document.DocumentElement);
		}

		private void mergeChildren(TreeItem item, XmlElement element)
		{
			// Only items that were there before this element are merged into, so repeated names
			// in one document stay separate items.
			List<TreeItem> existing = new List<TreeItem>(item.items);
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement childElement = node as XmlElement;
				if (childElement == null)
				{
					continue;
				}
				TreeItem child = existing.Find(delegate(TreeItem i) { return i != null && i.getId() == childElement.Name; });
				string text = ownText(childElement);
				if (child == null)
				{
					child = item.addItem(create(childElement));
					child.Value.String = text;
				}
				else
				{
					existing.Remove(child);
					if (text.Length > 0)
					{
						child.Value.String = text;
					}
				}
				mergeChildren(child, childElement);
			}
		}

		private static TreeItem create(XmlElement element)
		{
			string typeName = element.GetAttribute("type");
			TreeItem item = null;
			if (typeName.Length > 0)
			{
				Type type = findType(typeName);
				if (type == null)
				{
					Debug.LogWarning("DeepThought: no TreeItem class '" + typeName + "' for '" + element.Name + "'");
				}
				else
				{
					item = (TreeItem)Activator.CreateInstance(type);
				}
			}
			if (item == null)
			{
				item = new TreeItem();
			}
			item.setId(element.Name);
			return item;
		}

		/// <summary>A TreeItem class by full or simple name, from any loaded assembly.</summary>
		private static Type findType(string typeName)
		{
			Type found;
			if (typeCache.TryGetValue(typeName, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!canHoldTreeItems(assembly))
				{
					continue;
				}
				foreach (Type type in assembly.GetTypes())
				{
					if ((type.FullName == typeName || type.Name == typeName)
						&& typeof(TreeItem).IsAssignableFrom(type) && !type.IsAbstract)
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
			if (found != null)
			{
				typeCache[typeName] = found;
			}
			return found;
		}

		/// <summary>This assembly and the ones built on it.</summary>
		private static bool canHoldTreeItems(Assembly assembly)
		{
			Assembly framework = typeof(TreeItem).Assembly;
			if (assembly == framework)
			{
				return true;
			}
			foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
			{
				if (reference.Name == framework.GetName().Name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The element's own text, without its child elements' text.</summary>
		private static string ownText(XmlElement element)
		{
			StringBuilder builder = new StringBuilder();
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlText || node is XmlCDataSection || node is XmlSignificantWhitespace)
				{
					builder.Append(node.Value);
				}
			}
			return builder.ToString().Trim();
		}
	}
}
