/*
 * Ending states; NONE aliases NoState, so SecondTalk is 1 and OnOverworld is 5.
 */
using UnityEngine;

public enum GoodEasyEndingState { NoState, NONE = NoState, SecondTalk, ThirdTalk, ForthTalk, FifthTalk, OnOverworld }
