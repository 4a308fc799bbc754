using UnityEngine;

/// <summary>
/// 存储一些常量、结构、枚举
/// </summary>
public class DefinesEnum {

}
