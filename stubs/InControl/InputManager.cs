// Stand-in for InControl's InputManager: the attached devices and the keyboard, fed by the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly int _keyCount = Enum.GetValues<Key>().Length;
        private static readonly bool[] _keyDown = new bool[_keyCount];
        private static readonly bool[] _keyThis = new bool[_keyCount];
        private static readonly bool[] _keyLast = new bool[_keyCount];
        private static readonly List<InputDevice> _devices = new List<InputDevice>();
        private static InputDevice _activeDevice;

        // One gamepad is attached from the start (and after each reset), so ActiveDevice is a
        // real, attached device unless the host detaches it.
        static InputManager()
        {
            Devices = _devices.AsReadOnly();
            EngineHost.FrameStarted += Roll;
            EngineHost.OnReset += Clear;
            Clear();
        }

        public static ReadOnlyCollection<InputDevice> Devices { get; }

        // Never null: InputDevice.Null when no device is attached, as in the library.
        public static InputDevice ActiveDevice => _activeDevice ?? InputDevice.Null;

        // Stand-in only: the host presses or releases a key; actions see it from the next frame on.
        public static void SetKey(Key key, bool down)
        {
            _keyDown[(int)key] = down;
        }

        // Stand-in only: plugs a device in; the first one attached becomes the active device.
        public static void AttachDevice(InputDevice device)
        {
            if (device.IsAttached)
            {
                return;
            }
            device.IsAttached = true;
            _devices.Add(device);
            _activeDevice ??= device;
        }

        // Stand-in only: pulls a device out; its controls read zero from then on.
        public static void DetachDevice(InputDevice device)
        {
            if (!_devices.Remove(device))
            {
                return;
            }
            device.IsAttached = false;
            device.Clear();
            if (_activeDevice == device)
            {
                _activeDevice = _devices.Count > 0 ? _devices[_devices.Count - 1] : null;
            }
        }

        internal static void MakeActive(InputDevice device)
        {
            _activeDevice = device;
        }

        internal static bool KeyDown(Key key, bool thisFrame) => (thisFrame ? _keyThis : _keyLast)[(int)key];

        private static void Roll()
        {
            Array.Copy(_keyThis, _keyLast, _keyCount);
            Array.Copy(_keyDown, _keyThis, _keyCount);
            foreach (var device in _devices)
            {
                device.Roll();
            }
        }

        private static void Clear()
        {
            Array.Clear(_keyDown);
            Array.Clear(_keyThis);
            Array.Clear(_keyLast);
            foreach (var device in _devices.ToArray())
            {
                DetachDevice(device);
            }
            AttachDevice(new InputDevice("Gamepad"));
        }
    }
}
