/*
 * A popup type with no members beyond BasePopUp.
 */
using BaseTrack;

public class CheckListPopup : BasePopUp
{ }
