/// <summary>
/// Board obstacle kinds valued 0 to 12, with None as 0.
/// </summary>
public enum ObstacleType { None = 0, Box1 = 1, Box2 = 2, Box3 = 3, Leaf1 = 4, Leaf2 = 5, Leaf3 = 6, Ice1 = 7, Mesh1 = 8, Construction = 9, Stump1 = 10, Stump2 = 11, Butterfly = 12 }
