/*
 * Declares a MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageScroller : MonoBehaviour
{
 void Start()
 {
 }

 void Update()
 {
 }
}
