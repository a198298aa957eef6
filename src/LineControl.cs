using UnityEngine;

/// <summary>
/// The object of one path in a group, tagged EditorOnly. Its name is the path's name in the line
/// table, its local position the base of the path, and its children Node0, Node1, ... the nodes
/// the fish pass; Node0 carries the path's DrawGizmos.
/// </summary>
public class LineControl : MonoBehaviour {
}
