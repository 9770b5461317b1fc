// Stand-in for Unity UI's UIBehaviour base class (UnityEngine.EventSystems).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
