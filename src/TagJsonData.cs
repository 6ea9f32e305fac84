using System;
using System.Collections.Generic;

/// <summary>
/// Serializable wrapper so a tag list can be read with a JSON utility that needs an object root.
/// </summary>
[Serializable]
public class TagJsonData
{
    public List<TagItem> tags;
}
