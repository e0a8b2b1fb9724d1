using UnityEngine;

public class ControllerManager 
{
	private static ControllerProvider[] Find()
	{
		// works since we can't have two objects of the same type (ControllerProvider) on the same GameObject.
		return Object.FindObjectsOfType(typeof(ControllerProvider)) as ControllerProvider[];
	}
	/// <summary>
	/// The type is a component type; each result's GameObject is searched for its ControllerProvider.
	/// Objects without a ControllerProvider are skipped, and the array is trimmed to the number found.
	/// </summary>
	private static ControllerProvider[] FindByType(System.Type type)
	{
		// works since we can't have two objects of the same type (ControllerProvider) on the same GameObject.
		
		Object[] objects = Object.FindObjectsOfType(type);
		// Returns null rather than an empty array, so callers check for null.
		if(objects.Length==0)
		{
			return null;
		}
		
		ControllerProvider[] controllers = new ControllerProvider[objects.Length];
		
		int i = 0;
		
		foreach(Object o in objects)
		{
			ControllerProvider cp = ((Component)o).GetComponent(typeof(ControllerProvider)) as ControllerProvider;
			
			if(cp!=null)
			{
				controllers[i++] = cp;	
			}
		}
		
		if(i == 0)
		{
			return null;
		}
		
		if(i != controllers.Length)
		{
			System.Array.Resize<ControllerProvider>(ref controllers, i);
		}
		
		
		return controllers;
	}
	/// <summary>
	/// Enables all player controllers
	/// </summary>
	public static void EnableAll()
	{
		// FindObjectsOfType returns only active objects, so inactive providers are never enabled
		// here.
		ControllerProvider[] controllers = Find();
		
		foreach(ControllerProvider controller in controllers)
		{
			controller.Controller.EnableController();
		}
	}

	/// <summary>
	/// Enables all player controllers.
	/// </summary>
	/// <param name='type'>
	/// Type of IControllerComponent required.
	/// </param>
	public static void EnableAll(System.Type type)
	{
		ControllerProvider[] controllers = FindByType(type);
		if(controllers != null)
		{
			foreach(ControllerProvider controller in controllers)
			{
				controller.Controller.EnableController();
			}
		}
	}
	
	/// <summary>
	/// Disables all player controllers.
	/// </summary>
	public static void DisableAll()
	{
		ControllerProvider[] controllers = Find();
		
		foreach(ControllerProvider controller in controllers)
		{
			controller.Controller.DisableController();
		}
	}
	/// <summary>
	/// Disables all player controllers of a specific type.
	/// </summary>
	/// <param name='type'>
	/// Type of IControllerComponent required.
	/// </param>
	public static void DisableAll(System.Type type)
	{
		ControllerProvider[] controllers = FindByType(type);
		if(controllers != null)
		{
			foreach(ControllerProvider controller in controllers)
			{
				controller.Controller.DisableController();
			}
		}
	}

	
	/// <summary>
	/// Disables all player controllers.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	public static void DisableAll(string param)
	{
		ControllerProvider[] controllers = Find();
		
		foreach(ControllerProvider controller in controllers)
		{
			controller.Controller.DisableController(param);
		}
	}

	/// <summary>
	/// Disables all player controllers of a specific type.
	/// </summary>
	/// <param name='type'>
	/// Type of IControllerComponent required.
	/// </param>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	public static void DisableAll(System.Type type, string param)
	{
		ControllerProvider[] controllers = FindByType(type);
		if(controllers != null)
		{
			foreach(ControllerProvider controller in controllers)
			{
				controller.Controller.DisableController(param);
			}
		}
	}
}
