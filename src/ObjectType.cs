/// <summary>
/// Piece kinds; fireSpecials gives Universal pieces their own swap rule.
/// </summary>
public enum ObjectType { Normal, NormalObject, Fruit, Horizontal, Vertical, Cross, Explosive, HorizontalBlast, VerticalBlast, KingCross, KingExplosive, Universal }
