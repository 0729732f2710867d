// Stand-in for Unity's "Head Look Controller" sample script: holds the point the head looks at (the turn of the bones only draws).
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
    public Vector3 target;
}
