namespace WelbeBex
{
    /// <summary>
    /// A fish's sprite animation; the sorting order keeps fish of a kind in their layer.
    /// </summary>
    public class WelbeBex_FishSpriteAnimation : WelbeBex_SpriteAnimation
    {
        public void SetOrder(int order)
        {
            if (spriteRenderer != null)
                spriteRenderer.sortingOrder = order;
        }
    }
}
