/*
 * Attaches an IController to a GameObject so controller lookups can reach it.
 */
using UnityEngine;

public class ControllerProvider : MonoBehaviour
{
	private IController _controller;
	public IController Controller { get { return _controller; } set { _controller = value; } }
}
