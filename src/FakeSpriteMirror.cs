/*
 * Imitates a reflection by swapping a SpriteRenderer's sprite for a cut-out taken at the object's
 * screen position. The cut-out is shifted by the object's distance from screen center times
 * offsetScaler, plus additonalOffset. DINAMICMIRROR reads the rendered screen with ReadPixels,
 * while USEPIC copies pixels from reflectSprite's texture. The cut-out has the original sprite's
 * size in pixels and a matching pixels-per-unit, so the new sprite covers the same world area.
 * Both coroutines stop once the level has run for more than 1.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FakeSpriteMirror : MonoBehaviour {
 public SpriteRenderer spriteRenderer;
 Sprite sprite;
 Sprite newSprite;
 Texture2D texture;
 [Header ("---USEPIC---")]
 public Sprite reflectSprite;
 Rect origRect;
 Vector2 offset = Vector2.zero;
 public float offsetScaler = .5f;
 public Vector2 additonalOffset = Vector2.zero;
 [Header ("---Debug---")]
 public bool showFps;
 public MirrorMode mode = MirrorMode.DINAMICMIRROR;
 bool firstRun = true;
 void Start () {
  // Kept so GetScreenSize still measures the original sprite after it is replaced.
  sprite = spriteRenderer.sprite;
  if (mode == MirrorMode.DINAMICMIRROR) {

   StartCoroutine (UpdateTexture ());
  } else if (mode == MirrorMode.USEPIC) {
   StartCoroutine (UpdatePic ());
  }

 }

 public enum MirrorMode {
  USEPIC,
  DINAMICMIRROR
 }
 IEnumerator UpdatePic () {
  while (true) {
   yield return new WaitForSeconds (1f);
   Vector2 pos = GetScreenPos ();
   // When the object is more than 100 pixels off screen, nothing is captured this round.
   if (pos.x < -100 || pos.x > Screen.width + 100 || pos.y < -100 || pos.y > Screen.height + 100) {
    yield return new WaitForEndOfFrame ();
   } else {
    Vector2 size = GetScreenSize ();
    // Screen pixels per world unit: a screen 1080 pixels high with orthographicSize 5 gives 108.
    float ppu = Screen.height / (Camera.main.orthographicSize * 2f);
    Vector2 center = new Vector2 (Screen.width * .5f, Screen.height * .5f);
    // At pos (1200, 540), center (960, 540) and scaler 0.5, offset is (120, 0), so the source
    // starts at x 1320.
    offset = pos - center;
    offset *= offsetScaler;
    offset += additonalOffset;
    Rect source = new Rect (pos.x + offset.x, pos.y + offset.y, size.x, size.y);
    if (source.x < 0) {
     source.x = 0;
    }
    if (source.y < 0) {
     source.y = 0;
    }
    if (source.x > reflectSprite.texture.width - source.width) {
     source.x = reflectSprite.texture.width - source.width;
    }
    if (source.y > reflectSprite.texture.height - source.height) {
     source.y = reflectSprite.texture.height - source.height;
    }
    yield return new WaitForEndOfFrame ();
    // The previous texture is freed before a new one replaces it.
    Object.DestroyImmediate (texture);
    texture = null;
    texture = new Texture2D ((int) size.x, (int) size.y);
    Color[] pixels = reflectSprite.texture.GetPixels (Mathf.FloorToInt (source.x), Mathf.FloorToInt (source.y), Mathf.FloorToInt (source.width), Mathf.FloorToInt (source.height));
    texture.SetPixels (0, 0, texture.width, texture.height, pixels);

    texture.Apply ();

    newSprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0), ppu);
    spriteRenderer.sprite = newSprite;
   }
   // After the first capture, a random wait of up to 1 s staggers later ones.
   if (firstRun == true) {
    yield return new WaitForSeconds (Random.value);
    firstRun = false;
   }
   if (Time.timeSinceLevelLoad > 1.5f) {
    break;
   }
  }
 }

 IEnumerator UpdateTexture () {
  yield return new WaitForSeconds (Random.value);
  while (true) {

   // Waits 1 s when a fixed step is above 1/15 s, 0.5 s above 1/30, 0.2 s above 1/45, and not at
   // all at 0.02.
   if (Time.fixedDeltaTime > 1f / 15f) {

    yield return new WaitForSeconds (1f);
   } else if (Time.fixedDeltaTime > 1f / 30f) {
    yield return new WaitForSeconds (.5f);
   } else if (Time.fixedDeltaTime > 1f / 45f) {
    yield return new WaitForSeconds (.2f);
   }

   Vector2 pos = GetScreenPos ();
   Vector2 size = GetScreenSize ();
   float ppu = Screen.height / (Camera.main.orthographicSize * 2f);
   Vector2 center = new Vector2 (Screen.width * .5f, Screen.height * .5f);
   offset = pos - center;
   offset *= offsetScaler;
   offset += additonalOffset;
   Rect source = new Rect (pos.x + offset.x, pos.y + offset.y, size.x, size.y);
   if (source.x < 0) {
    source.x = 0;
   }
   if (source.y < 0) {
    source.y = 0;
   }
   if (source.x > Screen.width - source.width) {
    source.x = Screen.width - source.width;
   }
   if (source.y > Screen.height - source.height) {
    source.y = Screen.height - source.height;
   }
   // ReadPixels has to run after rendering ends so that it reads the finished frame.
   yield return new WaitForEndOfFrame ();
   Object.DestroyImmediate (texture);
   texture = null;
   texture = new Texture2D ((int) size.x, (int) size.y);
   texture.ReadPixels (source, 0, 0);

   texture.Apply ();

   newSprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0), ppu);
   spriteRenderer.sprite = newSprite;
   if (Time.timeSinceLevelLoad > 1.5f) {
    break;
   }
  }
 }
 Vector2 GetScreenPos () {
  Vector3 pos = Camera.main.WorldToScreenPoint (this.gameObject.transform.position);
  Vector2 retVal = new Vector2 (pos.x, pos.y);
  return retVal;
 }
 Vector2 GetScreenSize () {
  // Holds pixels per world unit, so a 2 by 1 unit sprite at 108 gives 216 by 108 pixels.
  float worldScreenHeight = Screen.height / (Camera.main.orthographicSize * 2f);
  return new Vector2 (sprite.bounds.size.x * worldScreenHeight, sprite.bounds.size.y * worldScreenHeight);
 }
}
