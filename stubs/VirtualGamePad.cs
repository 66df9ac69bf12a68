// Stand-in for an Xbox 360 controller: an SDL virtual game controller that MonoGame's own GamePad
// reads as player one's pad. It is attached only when SDL sees no joystick, so a real pad is used
// as it is. While a key is held, the matching pad button is held too: Return = Start, Y = Y,
// B = B, X = X, Q = LeftShoulder, E = RightShoulder.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    public static class VirtualGamePad
    {
        const string Sdl = "libSDL2-2.0.so.0";
        const int GameControllerType = 1;
        const int AxisCount = 6;
        const int ButtonCount = 15;
        const uint KeyDown = 0x300;
        const uint KeyUp = 0x301;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int EventFilter(IntPtr userdata, IntPtr sdlEvent);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_NumJoysticks();
        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern void SDL_JoystickUpdate();
        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern void SDL_AddEventWatch(EventFilter filter, IntPtr userdata);

        // SDL's game controller button numbers, in SDL's order.
        static readonly Dictionary<Buttons, int> buttonNumbers = new Dictionary<Buttons, int>
        {
            { Buttons.A, 0 }, { Buttons.B, 1 }, { Buttons.X, 2 }, { Buttons.Y, 3 },
            { Buttons.Back, 4 }, { Buttons.BigButton, 5 }, { Buttons.Start, 6 },
            { Buttons.LeftStick, 7 }, { Buttons.RightStick, 8 },
            { Buttons.LeftShoulder, 9 }, { Buttons.RightShoulder, 10 },
            { Buttons.DPadUp, 11 }, { Buttons.DPadDown, 12 }, { Buttons.DPadLeft, 13 }, { Buttons.DPadRight, 14 },
        };

        // SDL key codes of the keys that stand for pad buttons.
        static readonly Dictionary<int, Buttons> keyButtons = new Dictionary<int, Buttons>
        {
            { '\r', Buttons.Start }, { 'y', Buttons.Y }, { 'b', Buttons.B },
            { 'x', Buttons.X }, { 'q', Buttons.LeftShoulder }, { 'e', Buttons.RightShoulder },
        };

        static IntPtr joystick;
        // Kept in a field so the collector leaves the callback SDL holds alone.
        static EventFilter keyWatch;

        /// <summary>
        /// Attaches the pad when SDL counts no joystick. SDL must already be started, as it is once
        /// the Game has been constructed. Returns whether the virtual pad was attached.
        /// </summary>
        public static bool Attach()
        {
            if (SDL_NumJoysticks() != 0)
                return false;

            int index = SDL_JoystickAttachVirtual(GameControllerType, AxisCount, ButtonCount, 0);
            if (index < 0)
                return false;
            joystick = SDL_JoystickOpen(index);
            if (joystick == IntPtr.Zero)
                return false;

            // Released triggers rest at the bottom of their range.
            SDL_JoystickSetVirtualAxis(joystick, 4, short.MinValue);
            SDL_JoystickSetVirtualAxis(joystick, 5, short.MinValue);

            keyWatch = OnEvent;
            SDL_AddEventWatch(keyWatch, IntPtr.Zero);
            return true;
        }

        /// <summary>
        /// Holds a button down. The pad's state is brought up to date at once, so the next
        /// GamePad.GetState sees it even between frames.
        /// </summary>
        public static void Press(Buttons button)
        {
            SDL_JoystickSetVirtualButton(joystick, buttonNumbers[button], 1);
            SDL_JoystickUpdate();
        }

        public static void Release(Buttons button)
        {
            SDL_JoystickSetVirtualButton(joystick, buttonNumbers[button], 0);
            SDL_JoystickUpdate();
        }

        static int OnEvent(IntPtr userdata, IntPtr sdlEvent)
        {
            uint type = (uint)Marshal.ReadInt32(sdlEvent, 0);
            if (type == KeyDown || type == KeyUp)
            {
                Buttons button;
                if (keyButtons.TryGetValue(Marshal.ReadInt32(sdlEvent, 20), out button))
                {
                    // SDL brings the pad up to date itself later in this same event pump.
                    SDL_JoystickSetVirtualButton(joystick, buttonNumbers[button], (byte)(type == KeyDown ? 1 : 0));
                }
            }
            return 1;
        }
    }
}
