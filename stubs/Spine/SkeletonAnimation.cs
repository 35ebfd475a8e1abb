// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation with its Skeleton and
// AnimationState. Nothing is drawn or played. src/Spine/Unity/*.cs already declares two attribute
// types of the same namespace; this project declares none of them.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        /// <summary>
        /// There are no bones to move here.
        /// </summary>
        public void SetToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
    }

    public class AnimationState
    {
        /// <summary>
        /// Nothing plays here; the entry is a blank one.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry();
        }

        public void ClearTracks()
        {
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        Skeleton m_skeleton;
        AnimationState m_state;

        // Awake gives every instance (and every clone) its own; the getters cover an instance whose
        // Awake has not run yet.
        public Skeleton skeleton
        {
            get
            {
                if (m_skeleton == null) m_skeleton = new Skeleton();
                return m_skeleton;
            }
        }

        public AnimationState state
        {
            get
            {
                if (m_state == null) m_state = new AnimationState();
                return m_state;
            }
        }

        void Awake()
        {
            m_skeleton = new Skeleton();
            m_state = new AnimationState();
        }
    }
}
