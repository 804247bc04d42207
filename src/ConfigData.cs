/*
 * Lazily builds one shared set of config tables from JSON text assets under Resources/Data, read
 * with LitJson. Each table is first read with string keys, as JSON object keys are strings, then
 * rekeyed to int by Keyed, nested levels included. The hero, pet, hallow and equip tables are
 * arrays holding one dictionary per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class ConfigData
{
    static ConfigData instance;

    public Dictionary<int, Hero_Data>[] roleConfigData;
    public Dictionary<int, Pet_Data>[] petConfigData;
    public Dictionary<int, HallowData>[] hallowConfigData;
    public Dictionary<int, Dictionary<int, Equip_Data>>[] equipConfigData;
    public Dictionary<int, Gift_Data> giftConfigData;
    public Dictionary<int, Dictionary<int, StageProduce_Data>> levelProduceConfigData;

    public static ConfigData Instance()
    {
        // The first call parses every file; a missing asset or bad key throws here and leaves
        // instance null, so the next call tries again.
        if (instance == null) instance = new ConfigData();
        return instance;
    }

    ConfigData()
    {
        // Outer index is the hero number and inner key the level, as PanelSelectAoteman.Row reads
        // roleConfigData[hero][level].
        roleConfigData = Load<Dictionary<string, Hero_Data>[]>("Hero_Data").Select(r => Keyed(r, v => v)).ToArray();
        petConfigData = Load<Dictionary<string, Pet_Data>[]>("Pet_Data").Select(r => Keyed(r, v => v)).ToArray();
        hallowConfigData = Load<Dictionary<string, HallowData>[]>("HallowData").Select(r => Keyed(r, v => v)).ToArray();
        equipConfigData = Load<Dictionary<string, Dictionary<string, Equip_Data>>[]>("Equip_Data").Select(r => Keyed(r, s => Keyed(s, v => v))).ToArray();
        giftConfigData = Keyed(Load<Dictionary<string, Gift_Data>>("Gift_Data"), v => v);
        levelProduceConfigData = Keyed(Load<Dictionary<string, Dictionary<string, StageProduce_Data>>>("StageProduce_Data"), c => Keyed(c, v => v));
    }

    static T Load<T>(string name)
    {
        return JsonMapper.ToObject<T>(Resources.Load<TextAsset>("Data/" + name).text);
    }

    static Dictionary<int, V> Keyed<T, V>(Dictionary<string, T> rows, Func<T, V> convert)
    {
        // A key that is not an integer throws FormatException; keys "01" and "1" both become 1 and
        // make ToDictionary throw.
        return rows.ToDictionary(kv => int.Parse(kv.Key), kv => convert(kv.Value));
    }
}
