/*
 * Builds Unity input names for one controller number. Button properties return "joystick N button
 * K" key names for Input.GetKeyDown. Axis properties return the prefix plus N, which must match
 * axes defined in the project's input settings.
 */
using System;
using UnityEngine;

[Serializable]
public class JoystickInput {
    
    /// <summary>
    /// Serialized so it can be set in the Inspector when embedded in a component; the constructor
    /// sets it from code.
    /// </summary>
    [SerializeField]
    internal int controllerNumber;

    public JoystickInput(int number) {
        controllerNumber = number;
    }

    public string A { get {
            // With controllerNumber 2, this yields "joystick 2 button 0".
            return "joystick " + controllerNumber + " button 0";
        }
    }
    public string B { get {
            return "joystick " + controllerNumber + " button 1";
        }
    }
    public string X { get {
            return "joystick " + controllerNumber + " button 2";
        }
    }
    public string Y { get {
            return "joystick " + controllerNumber + " button 3";
        }
    }
    public string L1 { get {
            return "joystick " + controllerNumber + " button 4";
        }
    }
    public string R1 { get {
            return "joystick " + controllerNumber + " button 5";
        }
    }
    public string Back { get {
            return "joystick " + controllerNumber + " button 6";
        }
    }
    public string Start { get {
            return "joystick " + controllerNumber + " button 7";
        }
    }
    public string SLH { get {
            // With controllerNumber 2, this yields "SLH2".
            return "SLH" + controllerNumber;
        }
    }
    public string SLV { get {
            return "SLV" + controllerNumber;
        }
    }
    public string SRH { get {
            return "SRH" + controllerNumber;
        }
    }
    public string SRV { get {
            return "SRV" + controllerNumber;
        }
    }
    public string L2 { get {
            return "L2" + controllerNumber;
        }
    }
    public string R2 { get {
            return "R2" + controllerNumber;
        }
    }
    public string AH { get {
            return "AH" + controllerNumber;
        }
    }
    public string AV { get {
            return "AV" + controllerNumber;
        }
    }


}
