<!-- Stands in for Silverlight's markup compiler: writes the generated half of a XAML class
     (a field per x:Name, and InitializeComponent) into obj/ at build time. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:template match="/*">
    <xsl:variable name="class" select="substring-after(@x:Class, '.')"/>
    <xsl:text>// Generated from </xsl:text><xsl:value-of select="$class"/><xsl:text>.xaml by stubs/Silverlight/Xaml.xslt.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace </xsl:text><xsl:value-of select="substring-before(@x:Class, '.')"/><xsl:text>
{
    public partial class </xsl:text><xsl:value-of select="$class"/><xsl:text>
    {
</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('        internal ', local-name(), ' ', @x:Name, ';&#10;')"/>
    </xsl:for-each>
    <xsl:text>
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/</xsl:text><xsl:value-of select="substring-before(@x:Class, '.')"/><xsl:text>;component/</xsl:text><xsl:value-of select="$class"/><xsl:text>.xaml", UriKind.Relative));
</xsl:text>
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('            ', @x:Name, ' = (', local-name(), ')FindName(&quot;', @x:Name, '&quot;);&#10;')"/>
    </xsl:for-each>
    <xsl:text>        }
    }
}
</xsl:text>
  </xsl:template>
</xsl:stylesheet>
