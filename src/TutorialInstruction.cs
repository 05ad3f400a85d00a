/*
 * One tutorial step: the word ID for its message, gold granted when shown, and the exit event that
 * ends it.
 */
using UnityEngine;

[System.Serializable]
public class TutorialInstruction{

    public string Name;
    public int MessageId;
    public int GoldToAdd;
    public EExitEvent ExitEvent;
}
