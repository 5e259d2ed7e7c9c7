using UnityEngine;

using System;





namespace tk2dRuntime

{
	public interface ISpriteCollectionForceBuild


	{

		/// <summary>
		/// Tells whether this object depends on the given collection and so needs rebuilding.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);

		void ForceBuild();


	}


}


/// <summary>
/// The flags sit in bits 24 to 26 and can be combined with |.
/// </summary>
[Flags]
public enum tk2dTileFlags : int
{
	None		= 0x00,
	FlipX		= 0x01000000,		// flips sprite in X axis (unity space)
	FlipY		= 0x02000000,		// flips sprite in Y axis (unity space)
	/// <summary>
	/// Applied after any flip.
	/// </summary>
	Rot90		= 0x04000000,		// rotates 90 degrees CW after reflection (unity space)
}
