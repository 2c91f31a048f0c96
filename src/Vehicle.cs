public static class Vehicle
{
	// Values are TransportBehavior.vehicleIndex (the index in TransportManager.objVehicles).
	public enum TYPE { TRUCK = 2, AIRPLANE = 3, BALLOON = 4, DRAGONFLY = 5, CABLECAR = 6, HELICOPTER = 7, MOTORCYCLE = 8, TREE = 10 }
}
