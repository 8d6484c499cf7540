/*
 * Protocol kinds FTP, HTTP, HTTPS and FILE, numbered 0 to 3.
 */
using UnityEngine;
public enum ProtocolType
{
	FTP, HTTP, HTTPS, FILE
}
