/*
 * Inspector attribute that carries a fixed list of string options. The constructor leaves
 * `selectedIndex` at 0.
 */
using UnityEngine;

public class DropDownAttribute : PropertyAttribute
{
	public string[] options;

	public int selectedIndex;

	public DropDownAttribute(string[] options)
	{
		this.options = options;
	}
}
