/// <summary>
/// Fruit kinds; Strawberry shares Apple's value 1, so the two compare equal.
/// </summary>
public enum FruitType { None = 0, Apple = 1, Watermelon = 2, Orange = 3, Grape = 4, Banana = 5, Coconut = 6, Strawberry = 1 }
