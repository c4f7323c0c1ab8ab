// Stand-in for Xbox 360 controllers: one SDL virtual game controller in this process, which
// MonoGame's GamePad (DesktopGL reads SDL game controllers) then reports as a connected pad.
// Set up as /work/shared/PLATFORM.md "Controllers" describes.
using System;
using System.Runtime.InteropServices;

namespace PadRunner
{
    public class VirtualPad
    {
        // SDL_GameControllerButton order; the virtual device has these 15 buttons in this order.
        public static readonly string[] ButtonNames =
        {
            "a", "b", "x", "y", "back", "guide", "start", "leftstick", "rightstick",
            "leftshoulder", "rightshoulder", "up", "down", "left", "right",
        };

        // SDL_GameControllerAxis order.
        const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, TriggerLeft = 4, TriggerRight = 5;

        const string Name = "PadRunner virtual pad";

        static IntPtr namePtr;

        IntPtr joystick;

        public bool Attached { get { return joystick != IntPtr.Zero; } }

        public void Attach()
        {
            if (Attached)
                return;
            if (namePtr == IntPtr.Zero)
                namePtr = Marshal.StringToCoTaskMemUTF8(Name);

            var desc = new Desc
            {
                version = 1,          // SDL_VIRTUAL_JOYSTICK_DESC_VERSION
                type = 1,             // SDL_JOYSTICK_TYPE_GAMECONTROLLER
                naxes = 6,
                nbuttons = 15,
                vendor_id = 0x045e,   // Microsoft
                product_id = 0x028e,  // Xbox 360 controller
                button_mask = 0x7fff,
                axis_mask = 0x3f,
                name = namePtr,
            };
            int index = SDL_JoystickAttachVirtualEx(ref desc);
            if (index < 0)
                throw new InvalidOperationException("SDL_JoystickAttachVirtualEx: " + Error());

            // All pads share one name and ids, so one GUID and one mapping. It is added on every
            // attach: SDL forgets mappings when a Game's disposal shuts it down.
            var guid = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), guid, guid.Length);
            string mapping = System.Text.Encoding.ASCII.GetString(guid).TrimEnd('\0') + "," + Name +
                ",a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8," +
                "leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14," +
                "leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,";
            if (SDL_GameControllerAddMapping(mapping) < 0)
                throw new InvalidOperationException("SDL_GameControllerAddMapping: " + Error());

            joystick = SDL_JoystickOpen(index);
            if (joystick == IntPtr.Zero)
                throw new InvalidOperationException("SDL_JoystickOpen: " + Error());
            Trigger(false, 0);
            Trigger(true, 0);
        }

        public void Detach()
        {
            if (!Attached)
                return;
            int id = SDL_JoystickInstanceID(joystick);
            SDL_JoystickClose(joystick);
            joystick = IntPtr.Zero;
            for (int i = 0; i < SDL_NumJoysticks(); i++)
            {
                if (SDL_JoystickGetDeviceInstanceID(i) == id)
                {
                    SDL_JoystickDetachVirtual(i);
                    break;
                }
            }
        }

        // button: index into ButtonNames.
        public void Button(int button, bool down)
        {
            if (Attached)
                SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
        }

        // x, y in -1..1, XNA style: y up is +1. SDL's Y axis is down-positive.
        public void Stick(bool right, float x, float y)
        {
            if (!Attached)
                return;
            SDL_JoystickSetVirtualAxis(joystick, right ? RightX : LeftX, ToAxis(x));
            SDL_JoystickSetVirtualAxis(joystick, right ? RightY : LeftY, ToAxis(-y));
        }

        // v in 0..1. A trigger axis rests at -32768 on the raw joystick, and SDL's mapping turns
        // the raw -32768..32767 into the game controller's 0..32767.
        public void Trigger(bool right, float v)
        {
            if (!Attached)
                return;
            v = Math.Clamp(v, 0f, 1f);
            SDL_JoystickSetVirtualAxis(joystick, right ? TriggerRight : TriggerLeft, (short)Math.Round(-32768 + v * 65535));
        }

        // Applies the values set since the last call now, so the game's next GamePad.GetState
        // sees them even when several Updates run before SDL's next event pump.
        public static void Flush()
        {
            SDL_JoystickUpdate();
        }

        static short ToAxis(float v)
        {
            v = Math.Clamp(v, -1f, 1f);
            return (short)Math.Round(v < 0 ? v * 32768 : v * 32767);
        }

        static string Error()
        {
            return Marshal.PtrToStringUTF8(SDL_GetError());
        }

        [StructLayout(LayoutKind.Sequential)]
        struct Desc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct JoystickGuid
        {
            public ulong a, b;
        }

        const string Lib = "libSDL2-2.0.so.0";

        [DllImport(Lib)] static extern int SDL_JoystickAttachVirtualEx(ref Desc desc);
        [DllImport(Lib)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Lib)] static extern JoystickGuid SDL_JoystickGetDeviceGUID(int deviceIndex);
        [DllImport(Lib)] static extern void SDL_JoystickGetGUIDString(JoystickGuid guid, byte[] text, int size);
        [DllImport(Lib)] static extern int SDL_GameControllerAddMapping([MarshalAs(UnmanagedType.LPUTF8Str)] string mapping);
        [DllImport(Lib)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Lib)] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Lib)] static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(Lib)] static extern int SDL_NumJoysticks();
        [DllImport(Lib)] static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
        [DllImport(Lib)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Lib)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Lib)] static extern void SDL_JoystickUpdate();
        [DllImport(Lib)] static extern IntPtr SDL_GetError();
    }
}
