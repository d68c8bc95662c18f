// Stand-in for the game and its .NET script hook (namespace GTA.Native), not the hook itself: every
// native call goes into the host's log, and the natives whose answers the script reads answer
// from the stand-in's world.
using System;
using System.Drawing;
using System.Linq;

namespace GTA.Native
{
    /// <summary>A value that a native writes.</summary>
    public class Pointer
    {
        public Pointer(Type type)
        {
            Value = Activator.CreateInstance(type);
        }

        public object Value { get; internal set; }

        public static explicit operator int(Pointer pointer) => Convert.ToInt32(pointer.Value);

        public static explicit operator float(Pointer pointer) => Convert.ToSingle(pointer.Value);

        internal void Write(object value) => Value = Convert.ChangeType(value, Value.GetType());

        public override string ToString() => "&" + Host.Show(Value);
    }

    public class Parameter
    {
        private Parameter(object value)
        {
            Value = value;
        }

        internal object Value { get; }

        public static implicit operator Parameter(int value) => new Parameter(value);
        public static implicit operator Parameter(float value) => new Parameter(value);
        public static implicit operator Parameter(bool value) => new Parameter(value);
        public static implicit operator Parameter(Model value) => new Parameter(value);
        public static implicit operator Parameter(Entity value) => new Parameter(value);
        public static implicit operator Parameter(Pointer value) => new Parameter(value);
    }

    public static class Function
    {
        public static void Call(string name, params Parameter[] arguments) => Call<object>(name, arguments);

        public static T Call<T>(string name, params Parameter[] arguments)
        {
            object[] a = arguments.Select(argument => argument.Value).ToArray();
            // Only the natives named in Answer have any effect or answer. Every other name is only
            // logged and returns default(T), such as 0, false or null, whereas the game runs each
            // native.
            object answer = Answer(name, a);
            Host.Record(name, a);
            return answer == null ? default(T) : (T)answer;
        }

        private static object Answer(string name, object[] a)
        {
            switch (name)
            {
                case "REQUEST_MODEL":
                    World.loadedModels.Add((Model)a[0]);
                    break;
                case "HAS_MODEL_LOADED":
                    return World.loadedModels.Contains((Model)a[0]);
                case "GET_GAME_VIEWPORT_ID":
                    ((Pointer)a[0]).Write(Game.ViewportId);
                    break;
                case "GET_VIEWPORT_POSITION_OF_COORD":
                    PointF spot = (int)a[3] == Game.ViewportId ? Game.CurrentCamera.Project(new Vector3((float)a[0], (float)a[1], (float)a[2])) : new PointF(-1f, -1f);
                    ((Pointer)a[4]).Write(spot.X);
                    ((Pointer)a[5]).Write(spot.Y);
                    break;
                case "GET_OBJECT_HEALTH":
                    ((Pointer)a[1]).Write(((Object)a[0]).Health);
                    break;
                case "SET_OBJECT_HEALTH":
                    ((Object)a[0]).Health = (int)a[1];
                    break;
                case "GET_CAR_DOOR_LOCK_STATUS":
                    ((Pointer)a[1]).Write(((Vehicle)a[0]).DoorLock);
                    break;
                case "LOCK_CAR_DOORS":
                    ((Vehicle)a[0]).DoorLock = (int)a[1];
                    break;
                case "GET_OBJECT_PED_IS_HOLDING":
                    return World.entities.OfType<Object>().FirstOrDefault(o => o.AttachedTo == a[0]);
                case "HAS_CHAR_SPOTTED_CHAR":
                    return ((Ped)a[0]).Sees((Ped)a[1]);
                case "IS_COP_PED_IN_AREA_3D_NO_SAVE":
                    return World.entities.OfType<Ped>().Any(ped => ped.isPolice
                        && ped.Position.X >= (float)a[0] && ped.Position.Y >= (float)a[1] && ped.Position.Z >= (float)a[2]
                        && ped.Position.X <= (float)a[3] && ped.Position.Y <= (float)a[4] && ped.Position.Z <= (float)a[5]);
                case "GET_SCRIPT_TASK_STATUS":
                    // The stand-in runs no task on, so every task has ended.
                    ((Pointer)a[2]).Write(7);
                    break;
                case "SWITCH_PED_TO_RAGDOLL":
                    ((Ped)a[0]).isRagdoll = true;
                    break;
            }
            return null;
        }
    }
}
