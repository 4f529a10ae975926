/*
 * Stores, for fields and possibly several times per field, a method name, a display name and
 * argument values, exposed through properties set only in the constructor.
 */
using UnityEngine;
 
[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class ButtonAttribute : PropertyAttribute
{
    public ButtonAttribute(string function, string name, params object[] parameters)
    {
        Function = function;
        Name = name;
        Parameters = parameters;
    }
 
    public string Function { get; private set; }
    public string Name { get; private set; }
    public object[] Parameters { get; private set; }
}
