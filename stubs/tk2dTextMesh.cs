// Replacement for 2D Toolkit's text mesh, which no registry serves: a component holding the text it
// shows.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
}
