/*
 * Pairs a puppet type with the puppet GameObject assigned to it.
 */
using System;
using UnityEngine;

[Serializable]
public class PuppetTypeConfig {
	public PuppetType puppetType;
	public GameObject puppet;
}
