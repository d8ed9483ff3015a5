/*
 * Scales seven bar textures from the app's microphone level. The level is sampled every 0.05
 * seconds while the visualizer is playing, and only once the app's position passes 100.
 * VisualizerStart begins sampling, ResetVisualizer zeroes the bars and stops it, and ReduceScale,
 * run as a coroutine, eases power down to zero after recording ends.
 */
using UnityEngine;
using System.Collections;

public class CsVisualizer : MonoBehaviour {
    private CsAppManager appManager;

    public UITexture[] visualizers;
    private float[] powers;
    private float[] limit;

    private bool is_play_visualizer;

    public float power;

    private void Awake() {
        appManager = transform.root.GetComponent<CsAppManager>();
        is_play_visualizer = false;
        powers = new float[ 7 ];
        limit = new float[ 7 ];

        // Bar i is capped at (i+1)/7, so the first bar never exceeds about 0.14 and only the last
        // bar can reach full scale.
        limit[ 0 ] = 0.14285713f;
        limit[ 1 ] = 0.28571427f;
        limit[ 2 ] = 0.42857143f;
        limit[ 3 ] = 0.57142854f;
        limit[ 4 ] = 0.7142857f;
        limit[ 5 ] = 0.85714287f;
        limit[ 6 ] = 1f;
    }

    IEnumerator VisualizerUpdate() {
        while( is_play_visualizer ) {
            if( appManager.GetPos() > 100 ) {
                power = appManager.GetMicLevel( appManager.GetPos() );

                VisualizerSet();
            }
            yield return new WaitForSeconds( 0.05f );
        }
    }

    public void VisualizerStart() {
        is_play_visualizer = true;
        StartCoroutine( "VisualizerUpdate" );
    }

    public void VisualizerEnd() {
        ResetVisualizer();
    }

    private void VisualizerSet() {
        float level = power;
        for( int i = 0 ; i < powers.Length ; i++ ) {
            // The level grows 15% per bar and is capped at 1, e.g. 0.5 gives 0.575 for bar 0 and
            // about 0.66 for bar 1; the public power value stays as it was.
            level *= 1.15f;
            if( level > 1 ) level = 1;

            powers[ i ] = level;

            // With power 0.5, bar 3 computes 0.5 × 1.15⁴ ≈ 0.87 but is held at its 0.57 cap; with
            // power 0.1, bar 0 stays at 0.115, under its cap.
            if( powers[ i ] > limit[ i ] ) {
                powers[ i ] = limit[ i ];
            }

           visualizers[ i ].transform.localScale = new Vector3( 1.0f * powers[ i ], 1.0f * powers[ i ] , 1f );
        }
    }

    public void ResetVisualizer() {
        is_play_visualizer = false;
        // The loop runs over powers, so visualizers needs at least seven entries.
        for( int i = 0 ; i < powers.Length ; i++ ) {
            visualizers[ i ].transform.localScale = new Vector3( 0 , 0 , 1 );
        }
        power = 0f;
        StopCoroutine( "VisualizerUpdate" );
    }

    public IEnumerator ReduceScale() {
        while ( transform.root.GetComponent<CsAppManager>().IsRecording() ) {
            yield return null;
        }

        // Removes 0.08 per frame and redraws each time, so a power of 0.5 reaches zero in seven
        // frames.
        while ( power > 0 ) {
            power -= 0.08f;
            if ( power < 0 ) {
                power = 0;
            }
            VisualizerSet();
            yield return null;
        }
    }

    public bool IsPlayingVisualizer() {
        return is_play_visualizer;
    }
}
