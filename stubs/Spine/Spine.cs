// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity): the types and delegate types the
// game names (the Lua delegate factory, component lookup by type); declared only.
using UnityEngine;

namespace Spine
{
    public class Event { }
    public class TrackEntry { }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
    }
}

namespace Spine.Unity
{
    public interface ISkeletonAnimation { }
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
    public struct MeshGeneratorBuffers { }
    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
    public class SkeletonRendererInstruction { }

    public class SkeletonRenderer : MonoBehaviour
    {
        public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);
        public delegate void InstructionDelegate(SkeletonRendererInstruction instruction);
    }

    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation { }
}
