/*
 * A marker property attribute with no data; ParticlesController tags its playAudioId field with
 * it.
 */
using UnityEngine;
 
public class DebugAttribute : PropertyAttribute 
{

}
