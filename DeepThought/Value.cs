using System.Globalization;
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// The value of a tree item: its text, read and written as the type asked for, or an object it
	/// holds (a scene item or a loaded asset). Numbers use the invariant culture.
	/// </summary>
	public class Value
	{
		private string text = string.Empty;
		private object held;

		public string String
		{
			get { return text; }
			set
			{
				text = value ?? string.Empty;
				held = null;
			}
		}

		public int Int
		{
			get
			{
				int result;
				int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
				return result;
			}
			set { String = value.ToString(CultureInfo.InvariantCulture); }
		}

		public float Float
		{
			get { return parseFloat(text); }
			set { String = value.ToString(CultureInfo.InvariantCulture); }
		}

		public bool Bool
		{
			get
			{
				string t = text.Trim().ToLowerInvariant();
				return t == "true" || t == "1";
			}
			set { String = value ? "true" : "false"; }
		}

		/// <summary>"r,g,b,a" with components from 0 to 1; a missing alpha is 1.</summary>
		public Color Colour
		{
			get
			{
				string[] parts = text.Split(',');
				if (parts.Length < 3)
				{
					return new Color();
				}
				float a = parts.Length > 3 ? parseFloat(parts[3]) : 1f;
				return new Color(parseFloat(parts[0]), parseFloat(parts[1]), parseFloat(parts[2]), a);
			}
			set { String = join(value.r, value.g, value.b, value.a); }
		}

		/// <summary>"x,y,z".</summary>
		public Vector3 Vector3
		{
			get
			{
				string[] parts = text.Split(',');
				if (parts.Length < 3)
				{
					return new Vector3();
				}
				return new Vector3(parseFloat(parts[0]), parseFloat(parts[1]), parseFloat(parts[2]));
			}
			set { String = join(value.x, value.y, value.z); }
		}

		public Material Material
		{
			get { return GetValue<Material>(); }
		}

		public GUISkin GUISkin
		{
			get { return GetValue<GUISkin>(); }
		}

		/// <summary>The object held (or the scene item's object), else the asset the text names.</summary>
		public GameObject GameObject
		{
			get
			{
				if (held is GameItem)
				{
					return ((GameItem)held).gameObject;
				}
				return GetValue<GameObject>();
			}
		}

		/// <summary>The asset the text names, loaded through Resources once and then kept.</summary>
		public T GetValue<T>() where T : Object
		{
			if (held is T)
			{
				return (T)held;
			}
			T asset = Resources.Load(text, typeof(T)) as T;
			if (asset == null)
			{
				Debug.LogWarning("DeepThought: no " + typeof(T).Name + " at '" + text + "'");
				return null;
			}
			held = asset;
			return asset;
		}

		/// <summary>
		/// The scene item this value holds; otherwise the text names one, either a scene item
		/// registered by GameSceneFacade or a tree path to an item holding one.
		/// </summary>
		public GameItem GameItem
		{
			get
			{
				if (held is GameItem)
				{
					return (GameItem)held;
				}
				if (held is GameObject)
				{
					return ((GameObject)held).GetComponent<GameItem>();
				}
				if (text.Length == 0)
				{
					return null;
				}
				TreeItem named = null;
				if (GameSceneFacade.Instance != null)
				{
					named = GameSceneFacade.Instance.getGameItemReference(text);
				}
				if (named == null)
				{
					named = FacadeManager.Instance.getItem(text);
				}
				if (named == null || named.Value == this)
				{
					Debug.LogWarning("DeepThought: no scene item '" + text + "'");
					return null;
				}
				return named.Value.GameItem;
			}
			set
			{
				text = value == null ? string.Empty : value.gameObject.name;
				held = value;
			}
		}

		internal object heldObject
		{
			get { return held; }
		}

		/// <summary>Holds any scene object under its name.</summary>
		internal void hold(GameObject gameObject)
		{
			text = gameObject.name;
			held = gameObject;
		}

		private static float parseFloat(string s)
		{
			float result;
			float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}

		private static string join(params float[] values)
		{
			string[] parts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
			}
			return string.Join(",", parts);
		}
	}
}
