// Highlight sets are updated in this order, so a later priority paints over an earlier one.
public enum HighlightPriority
{
    EnemyOptions,
    PlayerOptions,
    PlayerPath,
    Detection
}
