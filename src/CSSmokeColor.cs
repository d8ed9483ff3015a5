/*
 * Turns 0–255 channel values into a Color by dividing by 255, so 128 gives about 0.502, and sets
 * it as each listed particle system's start color.
 */
using UnityEngine;

public class CsSmokeColor : MonoBehaviour {
    public ParticleSystem[] particles = new ParticleSystem[3];

	public void SetColor( int r , int g , int b ) {
        Color color = new Color( ( r / 255f ), 
                                  ( g / 255f ), 
                                  ( b / 255f ) );
        
        foreach( ParticleSystem particle in particles ) {
            particle.startColor = color;
        }
    }
}
