using UnityEngine;

namespace Spine.Unity {
	/// <summary>A spine-unity interface that fully defines an API surface that can be treated as a common animated skeleton.</summary>
	public interface ISkeletonAnimation {
		/// <summary>
		/// Handlers run in the order they were added, and each receives the component that raised
		/// the event.
		/// </summary>
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		Skeleton Skeleton { get; }
	}

	/// <summary>Allows retrieval of all SkeletonRenderer types through a single interface.</summary>
	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}

	/// <summary>Allows retrieval of all SkeletonAnimation types through a single interface.</summary>
	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}

	/// <summary>Allows retrieval of all SkeletonAnimation types through a single interface.</summary>
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

	/// <summary>Allows retrieval of all SkeletonAnimation types through a single interface</summary>
	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}

	/// <summary>
	/// Interface representing a component that wraps a skeleton. This can be a SkeletonRenderer or a SkeletonAnimation, for instance.
	/// </summary>
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		/// <summary>
		/// Same member as ISkeletonAnimation.Skeleton, so one property can satisfy both interfaces.
		/// </summary>
		Skeleton Skeleton { get; }
	}

	/// <summary>Passed to MeshGeneratorDelegate.</summary>
	public struct MeshGeneratorBuffers {
		/// <summary>
		/// The struct is passed by value. Edits to array elements reach the shared arrays, but
		/// changing vertexCount or reassigning an array does not.
		/// </summary>
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}

	/// <summary>Used by SkeletonExtensions.SetMeshGeneratorCallback.</summary>
	/// <param name="buffers">
	/// The buffers.</param>
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
}
