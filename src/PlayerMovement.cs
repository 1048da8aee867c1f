/*
 * Moves the player from the Input System's move action. OnMove stores the latest 2D value, and
 * each Update maps it onto the XZ plane, turns the player toward it and translates in world space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    public Animator _anim;
    public AnimationClip Player_RUN;
    public AnimationClip Player_IDLE;
    Vector2 move;

    public float moveSpeed;
    public float turnSpeed;

    AudioManager _audioManager;

    public void OnMove(InputAction.CallbackContext context)
    {
        move = context.ReadValue<Vector2>();
    }

    private void Awake()
    {
        _audioManager = FindObjectOfType<AudioManager>();
    }

    private void Update()
    {
        MovePlayer();
    }

    public void MovePlayer()
    {
        Vector3 moveVector = new Vector3(move.x, 0, move.y);

        // LookRotation needs a non-zero direction, so the facing is kept when there is no input.
        if (moveVector != Vector3.zero)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveVector), turnSpeed);
        }

        // Speed scales with stick deflection: half tilt moves at half moveSpeed per second.
        transform.Translate(moveVector * moveSpeed * Time.deltaTime, Space.World);
    }

    private IEnumerator playWalk()
    {
        _audioManager.PlaySFX("playerWalk");
        yield return null;
    }
}
