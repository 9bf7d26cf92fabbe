/// <summary>
/// What EffectsManager animates: a UI image faded through its CanvasGroup, or a sprite faded
/// through its SpriteRenderer.
/// </summary>
public enum EffectsObjectType
{
	IMAGE,
	SPRITE
}
