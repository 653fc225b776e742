// Stand-in for the game's entities (namespace GTA): peds, vehicles, their tasks and blips. Tasks are shown, not
// carried out, except LeaveVehicle, which takes the ped out of its vehicle. Vehicles all face north (+Y).
using GTA.Math;

namespace GTA
{
    public enum BlipColor { Yellow, Green }

    public enum VehicleDoor { Hood }

    public abstract class Entity
    {
        private static int lastHandle;
        private readonly string model;

        protected Entity(string model)
        {
            this.model = model;
            Handle = ++lastHandle;
        }

        internal int Handle { get; }
        public Vector3 Position { get; internal set; }
        /// <summary>
        /// Empty here; in the game this call hands the entity back to the game so that it can be
        /// cleaned up.
        /// </summary>
        public void MarkAsNoLongerNeeded() { }
        /// <summary>
        /// Only logs here: the entity stays and keeps its handle. In the game, Delete removes it
        /// from the world.
        /// </summary>
        public void Delete() => Log.Show($"Deleted {this}");
        public override string ToString() => $"{GetType().Name.ToLowerInvariant()} {Handle} ({model})";
    }

    public sealed class Ped : Entity
    {
        internal Ped(string model) : base(model) => Task = new Tasks(this);

        public Vehicle CurrentVehicle { get; internal set; }
        public Tasks Task { get; }
        public bool CanBeKnockedOffBike { get; set; }
        public bool IsInvincible { get; set; }
        public Blip CurrentBlip { get; private set; }

        public Blip AddBlip()
        {
            Log.Show($"Blip added on {this}");
            return CurrentBlip = new Blip(this);
        }
    }

    public sealed class Vehicle : Entity
    {
        internal Vehicle(string model) : base(model) { }

        public int Health { get; internal set; } = 1000;
        public float Speed { get; internal set; }
        public Vector3 ForwardVector => new Vector3(0, 1, 0);
        public Vector3 RightVector => new Vector3(1, 0, 0);

        public Vector3 GetOffsetInWorldCoords(Vector3 offset) => Position + RightVector * offset.X + ForwardVector * offset.Y + new Vector3(0, 0, offset.Z);
        /// <summary>
        /// Empty here, so the vehicle stays where it is. In the game it is moved to the nearest
        /// street.
        /// </summary>
        public void PlaceOnNextStreet() { }
        public void CloseDoor(VehicleDoor door, bool instantly) => Log.Show($"{this}: {door} closed");
    }

    public sealed class Tasks
    {
        private readonly Ped ped;

        internal Tasks(Ped ped) => this.ped = ped;

        public void DriveTo(Vehicle vehicle, Vector3 position, float radius, float speed, int drivingstyle) => Show($"drive {vehicle} to {position}");
        public void RunTo(Vector3 position) => Show($"run to {position}");
        public void GoTo(Vector3 position) => Show($"go to {position}");
        public void ClearAllImmediately() => Show("clear all tasks");
        public void CruiseWithVehicle(Vehicle vehicle, float speed, int drivingstyle) => Show($"cruise with {vehicle}");
        public void UseMobilePhone(int duration) => Show($"use mobile phone for {duration} ms");

        public void LeaveVehicle(Vehicle vehicle, bool closeDoor)
        {
            Show($"leave {vehicle}");
            ped.CurrentVehicle = null;
        }

        private void Show(string task) => Log.Show($"Task: {ped} {task}");
    }

    public sealed class Blip
    {
        private readonly Entity owner;

        internal Blip(Entity owner) => this.owner = owner;

        public BlipColor Color { set => Show($"color {value}"); }
        public string Name { set => Show($"name {value}"); }
        public void Remove() => Show("removed");

        private void Show(string change) => Log.Show($"Blip on {owner}: {change}");
    }
}
