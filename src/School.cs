/*
 * Defines a school of study in two forms, both carrying UI colors: ConstructSchool for Inspector
 * editing with enum properties, and School for runtime use with string properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ConstructSchool
{
	public string tag;
	public string name;
	public string studyDescription;
	public List<thingProperty> availableProperties;
	public string requirement;

	public Color color;
	public UnityEngine.UI.ColorBlock colorBlock;
	public Color textColor;
}

[System.Serializable]
public class School
{
	public string tag;
	public string name;
	public string studyDescription;
	public List<string> availableProperties;
	public string requirement;

	public Color color;
	public UnityEngine.UI.ColorBlock colorBlock;
	public Color textColor;

	/// <summary>
	/// Keeps the given list rather than copying it; Color and ColorBlock are structs, so they are
	/// copied.
	/// </summary>
	public School(string newTag, string newName, string newStudyDescription, List<string> newAvailableProperties, string newRequirement, Color newColor, UnityEngine.UI.ColorBlock newColorBlock, Color newTextColor)
	{
		this.tag = newTag;
		this.name = newName;
		this.studyDescription = newStudyDescription;
		this.availableProperties = newAvailableProperties;
		this.requirement = newRequirement;

		this.color = newColor;
		this.colorBlock = newColorBlock;
		this.textColor = newTextColor;
	}
}
