/*
 * Builds concentric rotating rings and launches a player at their centre on each click. CreateMap
 * turns each int array in _mapData into one ring, drawing its arcs with Line objects and spinning
 * each ring with its own Rotate coroutine. MoveTarget lerps a new player from posStartPlayer to
 * tfContainer over timeMove and logs a win if the player still exists when it arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

// for test function
public class LineCreator : MonoBehaviour
{
	public GameObject[] linePrefab;
    public GameObject playerPrefab;

	private Line activeLine;
	public Transform tfContainer;
	public float timeRoate = 10;
    public Transform posStartPlayer;
    [Range (0f, 1f)]public float timeScale = 0.1f;
	/// <summary>
	/// Each entry is one arc; 0 picks linePrefab[0], any other value linePrefab[1].
	/// </summary>
	private int[] shell_1 = new int[4] {0,0,0,1}; // if 0 => regular polygon , if 1 => apple point
	private int[] shell_2 = new int[2] {1,0}; // if 0 => regular polygon , if 1 => apple point

	/// <summary>
	/// Degrees added per frame to ring 1 and ring 2; opposite signs spin them opposite ways.
	/// </summary>
	private float [] speed_map = new float[2] { -1.2f ,1f};

	private List<int[]> _mapData = new List<int[]>();
    public float timeMove = 1f;
    // ================== temp ===========================

	void Start ()
	{
		CreateMap ();
        Time.timeScale = timeScale; // slow down time
	}

	void Update ()
	{
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(MoveTarget());
        }
	}
		
	public void CreateMap ()
	{
		_mapData.Add (shell_1);
		_mapData.Add (shell_2);

		for (int i = 0; i < _mapData.Count; i++) {
			var parentObj = new GameObject ();
			parentObj.transform.SetParent (tfContainer);
			DrawCircle (i + 1, _mapData [i], parentObj.transform);

			parentObj.transform.localPosition = Vector3.zero;

			StartCoroutine (Rotate (parentObj.transform, speed_map [i]));
		}
	}

	public void DrawCircle (int ring, int[] shell,Transform tfParent)
	{
		float eulerAngles = 0f;

		// The radius equals the ring number: ring 1 radius 1, ring 2 radius 2.
		Vector2 forward = new Vector2 (ring, 0);

		// Each arc is followed by a 5-degree gap: 4 arcs give (360 - 20) / 4 = 85 degrees each, 2
		// arcs give 170.
		float marginLine = 360 - shell.Length * 5; // 5 is margin left and right line
		float stepSizeDegrees = marginLine / shell.Length;
		for (int j = 0; j < shell.Length; j++) {

			GameObject go;
			if (shell [j] == 0) {
				go = Instantiate (linePrefab [0]);
			} else {
				go = Instantiate (linePrefab [1]);
			}

			go.transform.SetParent (tfParent);

			activeLine = go.GetComponent<Line> ();

			// Samples the arc once per degree, so 85 degrees gives 85 calls to UpdateLine.
			for (int k = 0; k < stepSizeDegrees; k++) {
				Vector2 pos = Quaternion.Euler (0, 0, eulerAngles) * forward;
				activeLine.UpdateLine (pos);
				eulerAngles++;
			}

			// Skips the gap before the next arc.
			eulerAngles += 5;
		}
	}

	IEnumerator Rotate (Transform tfParent,float speed)
	{
		while (true) {
			tfParent.eulerAngles += Vector3.forward * speed;
			yield return null;
		}
	}

    IEnumerator MoveTarget()
    {
        var player = Instantiate(playerPrefab, posStartPlayer.position, Quaternion.identity);
        float time = 0;
        bool isDestroy = false;

        while (time < timeMove)
        {
            // time / timeMove runs from 0 towards 1, reaching the centre after timeMove seconds of
            // scaled time.
            time = time + Time.deltaTime;

            // A player destroyed on the way stops the loop and no win is logged.
            if (player != null)
            {
                player.transform.position = Vector2.Lerp(posStartPlayer.position, tfContainer.position, time / timeMove);
                yield return null;
            }
            else
            {
                isDestroy = true;
                break;
            }
        }

        if (!isDestroy)
        {
            Debug.Log("---------------You Win-----------------");
        }
    }

    /// <summary>
    /// Launches a player by one upward force instead of the lerp.
    /// </summary>
    public void MoveTargetForce ()
    {
        var player = Instantiate(playerPrefab, posStartPlayer.position, Quaternion.identity);
        Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
        rb.AddForce(new Vector2(0, 10f));
    }
		 
}
