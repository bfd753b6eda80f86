using System;
using System.Collections;

/// <summary>One interaction of the guide's talk, as a mission's tutorial data or a talks file lists it.</summary>
[Serializable]
public class parseJSONActivities
{
    public ArrayList Text;
    public ArrayList Animation;
    public ArrayList Options;
    public ArrayList sprite;
    public ArrayList tresD;
    public int Correct;
    public int Type;
    /// <summary>"si" or "no": whether the guide's companion Rita shows.</summary>
    public string rita;
}

public enum InteractionType { Welcome, Question, Conclusion }

/// <summary>Rita's part in an interaction, read from the "si"/"no" text that the data holds.</summary>
public struct ItemRitaType
{
    private readonly string value;

    private ItemRitaType(string value) { this.value = value; }

    public static explicit operator ItemRitaType(string value) { return new ItemRitaType(value); }

    public override string ToString() { return value; }
}
