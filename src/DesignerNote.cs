using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component allows notes to be added in the inspector
/// </summary>
public class DesignerNote : MonoBehaviour
{
    /// <summary>
    /// Inspector-only data; nothing in this component reads these notes at runtime.
    /// </summary>
    [System.Serializable]
    public class DevNote
    {
        public string Title;
        public GameObject referedObject;
        [Space(20)]
        [TextArea]
        public string note;
    }

    public List<DevNote> Notas = new List<DevNote>();
}
