using System.Collections.Generic;

namespace DeepThought
{
	public static class ApplicationMetaData
	{
		/// <summary>The modules FacadeFactory hands out.</summary>
		public enum ModuleName
		{
			CONFIG_FACADE,
			LOCALISATION_FACADE
		}
	}

	/// <summary>Hands out one facade per module, made on first request.</summary>
	public class FacadeFactory
	{
		private static FacadeFactory instance;
		private readonly Dictionary<ApplicationMetaData.ModuleName, object> facades = new Dictionary<ApplicationMetaData.ModuleName, object>();

		public static FacadeFactory getInstance()
		{
			if (instance == null)
			{
				instance = new FacadeFactory();
			}
			return instance;
		}

		public T getFacade<T>(ApplicationMetaData.ModuleName moduleName) where T : class, new()
		{
			object facade;
			if (!facades.TryGetValue(moduleName, out facade))
			{
				facade = new T();
				facades[moduleName] = facade;
			}
			return facade as T;
		}
	}

	/// <summary>Texts from the "localisation" tree, by their full path.</summary>
	public class LocalisationFacade
	{
		public string getString(string path, string fallback)
		{
			TreeItem item = FacadeManager.Instance.getItem(path);
			return item == null ? fallback : item.Value.String;
		}
	}

	/// <summary>Configuration items, by their full path.</summary>
	public class ConfigFacade
	{
		public TreeItem getItem(string path)
		{
			return FacadeManager.Instance.getItem(path);
		}
	}
}
