/*
 * Empty abstract base for the content data a pop-up receives.
 */
using UnityEngine;

public abstract class PopUpConfig {
}
