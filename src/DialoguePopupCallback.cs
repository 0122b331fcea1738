/*
 * Declares a parameterless void callback type for dialogue popups.
 */
using UnityEngine;

public delegate void DialoguePopupCallback();
