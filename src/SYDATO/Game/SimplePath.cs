using UnityEngine;

namespace SYDATO.Game
{
    /// <summary>
    /// Denotes a 3D path between two points - used to define moving elevators etc in 3d space
    /// </summary>
    [System.Serializable]
    public class SimplePath
    {
        public Vector3 Begin;
        public Vector3 End;

        public SimplePath(Vector3 startPosition, Vector3 endPosition)
        {
            Begin = startPosition;
            End = endPosition;
        }
    }
}
