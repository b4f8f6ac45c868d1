/*
 * A Window subclass with no overrides, so it keeps all of Window's default behaviour.
 */
using UnityEngine;

public class FightUI : Window
{
}
