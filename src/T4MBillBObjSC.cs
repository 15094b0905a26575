/*
 * Holds a renderer and a transform as two public fields hidden from the Inspector, for other code
 * to set and read; it has no behaviour of its own.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Stream = System.IO.Stream;
using File = System.IO.File;
using FileInfo = System.IO.FileInfo;
using DirectoryInfo = System.IO.DirectoryInfo;
using MemoryStream = System.IO.MemoryStream;
using BinaryReader = System.IO.BinaryReader;
using BinaryWriter = System.IO.BinaryWriter;


public class T4MBillBObjSC : MonoBehaviour
{
	[HideInInspector]
	public Renderer Render;   // Mesh's renderer   
    [HideInInspector]
	public Transform Transf;  // Transform component
}
