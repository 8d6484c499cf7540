/*
 * Adds a light object to an ActionObject for bulbs.
 */
using UnityEngine;

public class BombillaActionObject : ActionObject {
    public GameObject light;
}
