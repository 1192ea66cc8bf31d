/*
 * Holds a bike's tuning numbers and grip material group. LoadFromLevels overwrites the stats that
 * cards can change, passing each current value to Card.GetStat as its fallback. LoadGripMat then
 * applies the physics material named by grpMat to the given bodies and colliders, so it should run
 * after LoadFromLevels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BikeStat
{
    public string grpMat;
    public float speed = 1500f;
    public float acc = 10f;
    public float rotForce = 400f;
    public float rotVelMax = 120f;
    public float rotAcc = 10f;
    public float rotAccReset = 4f;
    /// <summary>
    /// bikeMass and the wheel and suspension values below are not touched by LoadFromLevels and
    /// keep their serialized values.
    /// </summary>
    public float bikeMass = 1f;
    public float wheelMass = 0.5f;
    public float wheelFrct = 0.9f;
    public float wheelBounce = 0.05f;
    public float suspDamp = 0.25f;
    public float suspFreq = 4f;
    public float getupTime = 2.5f;

    public void LoadFromLevels(Dictionary<string, string> equippedCards, Dictionary<string, int> equippedCardsLevels = null)
    {
        speed = Card.GetStat(Card.BikeStat.Speed, equippedCards, speed, equippedCardsLevels);
        acc = Card.GetStat(Card.BikeStat.Acc, equippedCards, acc, equippedCardsLevels);
        rotForce = Card.GetStat(Card.BikeStat.RotForce, equippedCards, rotForce, equippedCardsLevels);
        rotVelMax = Card.GetStat(Card.BikeStat.RotVelMax, equippedCards, rotVelMax, equippedCardsLevels);
        rotAcc = Card.GetStat(Card.BikeStat.RotAcc, equippedCards, rotAcc, equippedCardsLevels);
        rotAccReset = Card.GetStat(Card.BikeStat.RotAccReset, equippedCards, rotAccReset, equippedCardsLevels);
        // The grip stat is a float turned into text: a result of 2 gives 'grp2', and 1.5 gives
        // 'grp1.5'.
        grpMat = "grp" + Card.GetStat(Card.BikeStat.GripMaterial, equippedCards, 1f, equippedCardsLevels);
        getupTime = Card.GetStat(Card.BikeStat.GetupTime, equippedCards, getupTime, equippedCardsLevels);
    }

    public void LoadGripMat(Rigidbody2D[] rigidbody2d, Collider2D[] collider2d)
    {
        // Looks up 'Grip/' plus grpMat under a Resources folder; Resources.Load returns null when
        // no asset matches, and that null is then assigned to every body and collider.
        PhysicsMaterial2D mat = Resources.Load<PhysicsMaterial2D>("Grip/" + grpMat);
        for(int i = 0; i < rigidbody2d.Length; i++) {
            // All bodies and colliders share the one loaded asset, so any change to it affects
            // every one of them.
            rigidbody2d[i].sharedMaterial = mat;
        }
        for(int i = 0; i < collider2d.Length; i++) {
            collider2d[i].sharedMaterial = mat;
        }
    }
}
