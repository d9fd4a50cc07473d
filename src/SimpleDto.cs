/*
 * Minimal reply whose only content is an integer response value.
 */
using System;

public class SimpleDto
{
    public Int32 response { get; set; }
}
