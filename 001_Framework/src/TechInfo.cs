/*
 * Holds a private tech id and tech level, with an empty public constructor.
 */
using System;
using XLua;

[Hotfix]
public class TechInfo
{
    private String techID; 	//科技id
    private int techLevel;	//科技等级

    public TechInfo(){}
}
