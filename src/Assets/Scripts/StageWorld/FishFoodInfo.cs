using UnityEngine;

[System.Serializable]
public class FishFoodInfo {
    public uint id = 0;
    public int count = 0; // 가지고 있는 갯수
    public int usedCount = 0; // 현재 캐스팅해서 사용되어진 갯수...
}
