using UnityEngine;

public enum GoodEasyEndingState { NoState, SecondTalk, ThirdTalk, ForthTalk, FifthTalk, OnOverworld }
