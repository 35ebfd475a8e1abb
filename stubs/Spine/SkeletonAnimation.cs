// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation with its Skeleton and
// AnimationState. Nothing is drawn; the state holds the animation set on each track, so the play
// state can be read back. src/Spine/Unity/*.cs already declares two attribute types of the same
// namespace; this project declares none of them.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        /// <summary>
        /// Number of times the pose was reset; there are no bones to move here.
        /// </summary>
        public int setupPoseCount { get; private set; }

        public void SetToSetupPose()
        {
            setupPoseCount++;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; private set; }
        public string AnimationName { get; private set; }
        public bool Loop { get; private set; }

        public TrackEntry(int trackIndex, string animationName, bool loop)
        {
            TrackIndex = trackIndex;
            AnimationName = animationName;
            Loop = loop;
        }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> m_tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Replaces whatever plays on the track with the named animation.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
            m_tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks()
        {
            m_tracks.Clear();
        }

        /// <summary>
        /// The entry playing on the track, or null.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return m_tracks.TryGetValue(trackIndex, out entry) ? entry : null;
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
