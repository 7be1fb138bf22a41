/*
 * Editable, bindable tag with an id, a name and a type, built either from a stored tag or as a new
 * one. TypeName is the localized text for Type, produced by the shared converter, so editing
 * either property keeps both in step.
 */
using System.Collections.Generic;
using IxdaVik.BaseClasses;
using IxdaVik.Enums;
using FileReader.Other.Tags;
using Plot_and_Store.Properties;

namespace Plot_and_Store.Model.Tags;

public class TagDto : PropertyChangedBase
{
    public TagDto(Evrelix.FileManager.FileManagement.Model.Tag tag)
        : this(tag.TagId, tag.Name, tag.Type)
    {
    }

    /// <summary>
    /// New tags get id -1 and, when no name is given, the localized default name.
    /// </summary>
    public TagDto(
        string name = null,
        TagType type = TagType.Other)
        : this(-1, name, type)
    {
    }
    
    public TagDto(int tagId, string name, TagType type)
    {
        TagId = tagId;
        Name = name ?? Resources.NewTag;
        _type = type;
    }

    public int TagId { get; }

    private string _name;

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public static readonly TagTypeConverter Converter = new();

    public class TagTypeConverter : EnumHelper<TagType>
    {
        protected override Dictionary<TagType, string> Conversions { get; } = new()
        {
            [TagType.Error] = Resources.Error,
            [TagType.Other] = Resources.Other,
            [TagType.Project] = Resources.Project,
            [TagType.Subject] = Resources.Subject
        };
    }

    private TagType _type;

    public TagType Type
    {
        get => _type;
        set
        {
            // TypeName is announced only when Type actually changes. Setting TypeName goes through
            // here, so its own change is reported too.
            if (SetProperty(ref _type, value))
            {
                RaisePropertyChanged(nameof(TypeName));
            }
        }
    }

    public string TypeName
    {
        get => Converter.ToString(_type);
        set
        {
            Type = Converter.ToEnum(value);
        }
    }
}
