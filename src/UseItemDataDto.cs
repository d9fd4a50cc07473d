/*
 * An item id with a count; the copy constructor takes both and leaves zeros when the source is
 * null.
 */
using System;

public class UseItemDataDto
{
    public Int32 id;
    // 装備アイテム数になる可能性があったりなかったり
    public Int32 num;

    public UseItemDataDto() {}

    public UseItemDataDto(UseItemDataDto copyClass)
    {
        if(copyClass != null)
        {
            id    = copyClass.id;
            num   = copyClass.num;
        }
    }

}
