using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public static class ComponentUtils
{
    /**
     *  Copy value configuration from one gameObject component to a different one.
     *  For example if you have a gameObject with CanvasGroup configured with all properties and you want
     *  that certain properties from that configured one are copied on other one, just use this.
     *  <example>
     *      ExampleComponent originalCanvaGroup = (ExampleComponent) myComponent;  // An existing and configured canvaGroup component
     *      ExampleComponent destinationCanvaGroup = (ExampleComponent) myOtherComponent;  // An existing canvaGroup whith deafult values 
     *      originalCanvaGroup.CopyComponentValues (destinationCanvaGroup);
     *  </example>
    **/
    public static T CopyComponentValues <T> (this T original, T destination, List<string> ignoreItems = null) where T: Component
    {
#region Copy all properties
        // Uses the runtime type, not T, so a subclass's properties are found even when T is a base
        // type.
        Type type = original.GetType();
        // Public properties only; non-public ones and fields are never copied.
        PropertyInfo[] info = type.GetProperties ();
        foreach (PropertyInfo p in info) 
        {
            // Only properties declared on the exact runtime class are copied. Inherited ones, such
            // as those from Behaviour or Component, are skipped.
            if ( p.DeclaringType == type)
            {
                // Names must match exactly, case included.
                if( ignoreItems != null && ignoreItems.IndexOf(p.Name) >= 0)
                {
                    continue; // String in ignoreList, continue to look for other properties
                }
                if(p.CanWrite && p.CanRead) // Check if not a read only
                {
                	// The destination must be of the original's runtime type, or derive from it,
                	// or reflection throws here.
                	p.SetValue(destination, p.GetValue(original, null), null);
                }
            }
        }
#endregion
        // Returns the destination for chaining.
        return destination;
    }

    /**
     *  Creates a new component with a GameObject and copy values
    **/
    public static T CreateAndCopyComponentValues <T> (this T original, GameObject go, List<string> ignoreItems = null) where T: Component
    {
        Type type = original.GetType();
        // AddComponent uses the runtime type, so the "as T" cast succeeds. Properties not copied
        // keep the new component's defaults.
        Component copy = go.AddComponent(type);
        return CopyComponentValues(original, copy as T, ignoreItems);
    }
}
