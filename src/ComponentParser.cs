/*
 * Keeps one lazily created registry that maps each component type to the parser that fills it from
 * JSON. GameObjParser asks it for a parser by a component's runtime type during its fill pass, and
 * treats a null result as nothing to fill.
 */
using System;
using UnityEngine;
using MyJson;
using System.Collections.Generic;

public class ComponentParser
{
    static ComponentParser g_this;
    public static ComponentParser Instance
    {
        get
        {
            // The first access creates the instance, and the constructor registers every parser at
            // that point.
            if( g_this == null ){
                g_this = new ComponentParser();
            }
            return g_this;
        }
    }


    /// <summary>
    /// If two parsers report the same parserType, the one registered later replaces the earlier
    /// one, because RegParser assigns by key.
    /// </summary>
    private ComponentParser(){
        RegParser(new CParserTransform());
        RegParser(new CParserBoxCollider());
        RegParser(new CParserBoxCollider2D());
        RegParser(new CParserMeshFilter());
        RegParser(new CParserMeshRenderer());
        RegParser(new CParserMeshCollider());
        RegParser(new CParserLight());
        RegParser(new ParserRigidbody());
        RegParser(new CParserUIPanel());
        RegParser(new CParserUIAnchor());
        RegParser(new CParserUIButton());
        RegParser(new CParserUIPopupList());
        RegParser(new CParserUISprite());
        RegParser(new CParserUILabel());
        RegParser(new CParserUIScrollView());
        RegParser(new CParserUITexture());
        RegParser(new CParserUIGrid());
        RegParser(new CParserUiWidget());
        RegParser(new CParserUIDragScrollView());
        RegParser(new CParserUIDragDropContainer());
        RegParser(new CParserUIInput());
        RegParser(new CParserUIWrapContent());
        RegParser(new CParserUISlider());
        RegParser(new CParserUIToggle());
        RegParser(new CParserUIPlaySound());
        RegParser(new CParserUIScrollBar());
        RegParser(new CParserUITable());
        RegParser(new CParserUIButtonScale());
        RegParser(new CParserUiCenterOnChild());

    }


    private void RegParser(IComponentParser p){
        // Indexer assignment is used instead of Add, so a duplicate type overwrites the earlier
        // parser rather than throwing.
        mapParser[p.parserType] = p;
    }
    private Dictionary<Type, IComponentParser> mapParser = new Dictionary<Type, IComponentParser>();
	/// <summary>
	/// Lookup is by exact Type, so a subclass of a registered component gets null unless its own
	/// type is registered as well.
	/// </summary>
	public IComponentParser GetParser(Type type){
        if( mapParser.ContainsKey(type) == false ){
            return null;
        }
        return mapParser[type];
    }
    
}
