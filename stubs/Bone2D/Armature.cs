// Stand-in for the Bone2D skeletal animation runtime's Armature: it holds the animation index that
// is set; it draws nothing.
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        [SerializeField]
        private int m_animIndex = -1;

        /// <summary>Index of the animation to play; -1 plays none.</summary>
        public int animIndex
        {
            get { return m_animIndex; }
            set { m_animIndex = value; }
        }
    }
}
