// Stand-in for the game's native functions (namespace GTA.Native): a call is shown with its arguments, not carried
// out; an entity is shown by its handle, and a missing one as 0. Hash names only the natives that CarMechanic
// calls by name; their values are not the game's, and a native called by number is shown by that number.
using System;
using System.Globalization;
using System.Linq;

namespace GTA.Native
{
    public enum Hash : ulong
    {
        ATTACH_VEHICLE_TO_TOW_TRUCK = 1, FREEZE_ENTITY_POSITION, HAS_ANIM_DICT_LOADED, REQUEST_ANIM_DICT,
        SET_BLOCKING_OF_NON_TEMPORARY_EVENTS, SET_PED_CAN_BE_DRAGGED_OUT, SET_PED_CAN_BE_KNOCKED_OFF_VEHICLE,
        SET_PED_FLEE_ATTRIBUTES, SET_VEHICLE_DOORS_LOCKED, SET_VEHICLE_DOOR_OPEN, SET_VEHICLE_ENGINE_ON, SET_VEHICLE_FIXED,
        SET_VEHICLE_INDICATOR_LIGHTS, SET_VEHICLE_ON_GROUND_PROPERLY, STOP_ANIM_TASK, TASK_LEAVE_VEHICLE, TASK_PLAY_ANIM,
        TASK_TURN_PED_TO_FACE_ENTITY,
    }

    public static class Function
    {
        public static void Call(Hash hash, params object[] arguments)
        {
            string name = Enum.IsDefined(typeof(Hash), hash) ? hash.ToString() : "0x" + ((ulong)hash).ToString("X16");
            Log.Show($"Native {name}({string.Join(", ", arguments.Select(Show))})");
        }

        private static string Show(object argument)
        {
            if (argument == null)
                return "0";
            if (argument is Entity entity)
                return entity.Handle.ToString();
            return argument is string ? $"\"{argument}\"" : Convert.ToString(argument, CultureInfo.InvariantCulture);
        }
    }
}
