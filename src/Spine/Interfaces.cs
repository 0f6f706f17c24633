using System;

namespace Spine {
	public interface IBoneTimeline {
		int BoneIndex { get; }
	}

	public interface IConstraint : IUpdatable {
		int Order { get; }
	}

	/// <summary>A utility interface to allow storing a reference to an underlying rendering engine image object</summary>
	public interface IHasRendererObject {
		object RendererObject { get; set; }
	}

	public interface ISlotTimeline {
		int SlotIndex { get; }
	}

	/// <summary>
	/// Interface for types that require being updated before they are applied.
	/// For example, <see cref="Bone"/>s and <see cref="IConstraint"/>s.
	/// </summary>
	public interface IUpdatable {
		void Update ();
	}

	public enum MixBlend {
		/// <summary>
		/// Setup is 0, so default(MixBlend) is Setup.
		/// </summary>
		Setup, First, Replace, Add
	}

	public enum MixDirection {
		In, Out
	}

	public enum PositionMode {
		Fixed, Percent
	}

	public enum RotateMode {
		Tangent, Chain, ChainScale
	}

	public enum SpacingMode {
		Length, Fixed, Percent
	}

	public interface TextureLoader {
		void Load(AtlasPage page, String path);
		/// <summary>
		/// Takes object, so each implementer casts to its own engine texture type.
		/// </summary>
		void Unload(object texture);
	}

	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}

	/// <summary>
	/// Bit flags: OnlyTranslation (7) is NoRotationOrReflection (1) combined with
	/// NoScaleOrReflection (6), and NoScale is bit 2.
	/// </summary>
	[Flags]
	public enum TransformMode {
		Normal = 0, // rotation, x, y, scaleX, scaleY, shearY
		OnlyTranslation = 7, // x, y, shearY
		NoRotationOrReflection = 1, // scaleX, scaleY (scaleX and scaleY keep the same sign)
		NoScale = 2, // rotation, x, y, shearY
		NoScaleOrReflection = 6, // rotation, x, y
	}
}
