row_major float4x4 startTransform : register(c0);
row_major float4x4 endTransform : register(c4);
float morph : register(c8);

struct VS_OUTPUT
{
	float4 position : POSITION;
	float size : PSIZE;
	float4 color : COLOR0;
};

VS_OUTPUT vs_main(float3 pos0 : POSITION0, float3 pos1 : POSITION1, float size : PSIZE, float4 color0 : COLOR0, float4 color1 : COLOR1)
{
	VS_OUTPUT output;
	output.position = lerp(mul(float4(pos0, 1), startTransform), mul(float4(pos1, 1), endTransform), morph);
	output.size = size;
	output.color = lerp(color0, color1, morph);
	return output;
}
