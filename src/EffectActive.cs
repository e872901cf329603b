/// <summary>
/// Effect run for a card placed in a slot.
/// </summary>
public delegate void EffectActive(Card card);
