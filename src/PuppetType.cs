/*
 * Puppet variants, where MANIQUI_FRONT is the zero default and MANIQUI_3_4 is one.
 */
using UnityEngine;

public enum PuppetType {
	MANIQUI_FRONT,
	MANIQUI_3_4
}
