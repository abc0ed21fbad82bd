/*
 * Abstract MonoBehaviour base; subclasses implement Open, which takes an Action argument.
 */
using System;
using UnityEngine;

public abstract class WindowUI : MonoBehaviour
{
	public abstract void Open (Action functionOnClose);
}
