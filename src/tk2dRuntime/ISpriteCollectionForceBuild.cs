namespace tk2dRuntime
{
	/// <summary>
	/// Object that can be force-rebuilt when a sprite collection changes.
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		/// <summary>
		/// Whether the given sprite collection is used.
		/// </summary>
		/// <param name="spriteCollection">Sprite collection.</param>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);

		/// <summary>
		/// Forces a rebuild.
		/// </summary>
		void ForceBuild();
	}
}
