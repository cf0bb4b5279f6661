/*
 * Starts the window confetti when RunConffetiEvent is called; Start and Update are empty.
 */
using UnityEngine;

public class RaldaraGuiFreeGiftBox : MonoBehaviour
{
    public RaldaraWindowConffetiScript windowConfettiScript;

    void Start()
    {
        
    }

    void Update()
    {
      
    }

    public void RunConffetiEvent() {
        windowConfettiScript.StartEmitConfetti();    
    }
}
