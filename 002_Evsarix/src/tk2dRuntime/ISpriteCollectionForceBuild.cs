namespace tk2dRuntime {
// This enables the editor to rebuild dirty sprite collections when asked
public interface ISpriteCollectionForceBuild {
	/// <summary>
	/// Lets the editor find objects that use a given sprite collection.
	/// </summary>
	bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
	void ForceBuild();
}

}
