/*
 * Contract for filling a Unity Component from a JSON node, exposing the Type it handles.
 */
using MyJson;
using System;
using UnityEngine;

public interface IComponentParser
{
	Type parserType
	{
		get;
	}
	void Fill(Component com, IJsonNode json);
}
