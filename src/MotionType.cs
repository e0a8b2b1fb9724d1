/*
 * Names four kinds of motion: circular, cutting, brushing and blow-drying.
 */
using DeepThought;
using UnityEngine;
using muse.testUtils;
using mivadorUtils;


public enum MotionType
{
    CIRCULAR,CUTTING,BRUSHING,BLOWDRYING 
}
